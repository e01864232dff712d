/*
 * Shows the parts of the active product and exports them. Refresh replaces Files with what
 * ExportAllPart.GetParts returns. Export runs the export and then refreshes, so the list matches
 * the product as it stands afterwards. Both commands go through ExcuteAction.
 */
using System.Collections.ObjectModel;
using System.Windows.Xaml.Mvvm;
using CatiaAider.Modules.VolumFormateModule.Models;
using CatiaAider.Modules.VolumFormateModule.Service;
using Prism.Commands;
using Prism.Events;

namespace CatiaAider.Modules.VolumFormateModule.ViewModels
{
    /// <summary>The page of VolumFormateView (found by its name): the parts of the active product and their export.</summary>
    public class VolumFormateViewModel : MyBindableBase
    {
        private readonly ExportAllPart _export = new();

        public VolumFormateViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            RefreshCommand = new DelegateCommand(() => ExcuteAction(Refresh));
            ExportCommand = new DelegateCommand(() => ExcuteAction(() =>
            {
                _export.Export();
                Refresh();
            }));
        }

        public ObservableCollection<FormateFileModel> Files { get; } = new();

        public DelegateCommand RefreshCommand { get; }

        public DelegateCommand ExportCommand { get; }

        public void Refresh()
        {
            // The list is cleared first so each refresh shows only the current parts instead of
            // adding them to the previous ones.
            Files.Clear();
            _export.GetParts().ForEach(Files.Add);
        }
    }
}
