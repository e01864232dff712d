using System.Collections.Generic;
using System.Linq;
using CatiaAider.Services;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels
{
    public partial class OthreRePartNumberViewModel
    {
        /// <summary>The connected CATIA session the tools work in.</summary>
        private INFITF.Application DocContainer => CatiaApp.Application;

        public FileEntityContainer FC { get; set; } = new();

        /// <summary>The products picked in the active document, in the order picked; null when none is picked.</summary>
        public Product[] SelectedProducts
        {
            get
            {
                var products = DocContainer.ActiveDocument.Selection.Elements1.OfType<Product>().ToArray();
                return products.Length == 0 ? null : products;
            }
        }

        /// <summary>The picked products whose parts are to be put into products.</summary>
        public IList<Product> LeafProducts => SelectedProducts?.ToList() ?? new List<Product>();

        public bool PrdConvertToPartAnimation
        {
            get => GetProperty(true);
            set => SetProperty(value);
        }

        /// <summary>What the last run tells the user.</summary>
        public string Information
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public void ShowInformation(string message)
        {
            Information = message;
            Logger.InfoLineTimeStampToLogFile(message);
        }

        /// <summary>The folder to save into, made when missing; null when none is given.</summary>
        private string IsSaveInUserFolder_True()
        {
            if (string.IsNullOrWhiteSpace(UserFolder_ConvertToPart))
            {
                ShowInformation("请输入另存文件路径");
                return null;
            }
            EnsureUserFolderExists();
            return UserFolder_ConvertToPart;
        }

        private void PrdConvertToPartCommand_False() => PrdConvertToPartAnimation = false;

        private void PrdConvertToPartCommand_True() => PrdConvertToPartAnimation = true;
    }
}
