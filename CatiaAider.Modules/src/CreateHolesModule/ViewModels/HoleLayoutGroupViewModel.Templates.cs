using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using CatiaAider.Compos.Contracts.Services;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaAider.UserControls.Controls.CreateHole.Models;
using PARTITF;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// The group's identity and its stored templates.
    /// </summary>
    public partial class HoleLayoutGroupViewModel
    {
        private readonly StorageInvoker<HoleDimensionTemplateModel, HoleDimensionTemplateDto> holeDimensionInvoker;
        private readonly Dictionary<string, string> typeof_hole_id_dict;
        private LayoutDiagram selectedLayoutDiagram;
        private readonly IHoleCreatePageContext _page;

        /// <summary>
        /// layoutGroup is the group's code: its holes in a row, p a pin hole, h a through hole, z a thread hole,
        /// "-" between two halves; the diagram names the hole set the group creates. The group's templates are
        /// read in their display order. The page gives the holes' depth.
        /// </summary>
        public HoleLayoutGroupViewModel(string layoutGroup, LayoutDiagram layoutDiagram,
            StorageInvoker<HoleDimensionTemplateModel, HoleDimensionTemplateDto> invoker, IHoleCreatePageContext page)
        {
            _page = page;
            LayoutGroup = layoutGroup;
            LayoutDiagrams = new List<LayoutDiagram> { layoutDiagram };
            typeof_hole_id_dict = new Dictionary<string, string> { [layoutGroup] = layoutDiagram.Name };
            holeDimensionInvoker = invoker;
            CreatedHoles = new List<Hole>();
            Templates = new ObservableCollection<HoleDimensionTemplateDto>(
                invoker.Query(t => t.LayoutGroup == layoutGroup).OrderBy(t => t.DisplaySequence));
            // A template dragged to another place is stored in its new order at once.
            Templates.CollectionChanged += (_, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move)
                    SaveTemplateOrder();
            };
        }

        public List<LayoutDiagram> LayoutDiagrams { get; }

        /// <summary>Picking the diagram enables the template commands.</summary>
        public LayoutDiagram SelectedLayoutDiagram
        {
            get => selectedLayoutDiagram;
            set
            {
                selectedLayoutDiagram = value;
                RaisePropertyChanged();
            }
        }

        private void OnOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SelectedLayoutDiagram))
                return;
            RaisePropertyChanged(nameof(IsViewEnabled));
            RaisePropertyChanged(nameof(LayoutDiagramDescription));
        }
    }
}
