using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Modules.ToExcelModule.Services;
using CatiaAider.Modules.ToExcelModule.Views;
using CatiaAider.Shared.XMLModel;
using CatiaAider.UserControls.Controls;
using CatiaInterop.Shared;
using INFITF;
using Microsoft.Win32;
using MiniExcelLibs;
using Prism.Commands;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Models.Demo;

namespace CatiaAider.Modules.ToExcelModule.ViewModels
{
    /// <summary>
    /// The property template page: reads the product tree, gives the selected products the properties of a
    /// template (or single properties, or those of a BOM file), writes them to CATIA, and keeps the templates.
    /// </summary>
    public partial class AssignPropertyTemplateViewModel
    {
        private readonly ConfigService configService;
        private readonly IPropertyModelService _propertyModelService;

        /// <summary>FinalAction saves the page's state only once LoadStates has read it, so nothing stored is lost.</summary>
        private bool _statesLoaded;

        public AssignPropertyTemplateViewModel(ConfigService configService, IPropertyModelService propertyModelService)
        {
            this.configService = configService;
            _propertyModelService = propertyModelService;
            ViewName = "AssignPropertyTemplateView";
            SelectedTreeNodes = [];
            MaterailList = ["Steel", "Aluminium", "Copper", "Nylon"];

            ImportPropertyFromBomCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(ImportPropertyFromBom));
            IsolateOnePartCommand = new DelegateCommand(() => ExcuteAction(IsolateOnePart));
            ClearPropertyOfProductCommand = new DelegateCommand(() => SelectedTreeNodes.FirstOrDefault()?.ClearProperty());
            RemoveOnePropertyFromProductCommand = new DelegateCommand(() => SelectedTreeNodes.FirstOrDefault()?.RemoveProperty(SelectedPropertyInProductProperties?.Key));
            AddOnePropertyToProductCommand = new DelegateCommand(AddOnePropertyToProduct);
            OpenBomViewCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(OpenBomView));
            TreeViewSelectedItemChangedCommand = new DelegateCommand<ProductInfoExcelDTO>(node => ExcuteAction(() => TreeViewSelectedItemChanged(node)));
            GetTreeCommand = new DelegateCommand<string>(mode => ExcuteAction(GetTree));
            UpdatePropertyTemplatesCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(UpdatePropertyTemplates));
            SaveParametersToCATIACommand = new DelegateCommand(() => ExcuteAction(SaveParametersToCATIA));
            RemoveSelectedNodesCommand = new DelegateCommand(RemoveSelectedNodes);
            ClearTreeCommand = new DelegateCommand(ClearTree);
            ApplyPropertyTemplateCommand = new DelegateCommand<string>(name => ExcuteActionWithoutCATIA(() => ApplyPropertyTemplate(name)));
            ApplyMaterialCommand = new DelegateCommand<string>(ApplyMaterial);
        }

        public int BomViewIndex { get => GetProperty<int>(); set => SetProperty(value); }

        public string CATIAVersionImagePath { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>Whether the page keeps the size it had when it was last closed.</summary>
        public bool KeepLastBrowseSize
        {
            get => configService.GetConfig(nameof(KeepLastBrowseSize)) == "True";
            set => configService.SaveConfig(new SysConfig { Key = nameof(KeepLastBrowseSize), Value = value.ToString() });
        }

        /// <summary>The page's saved panel layout.</summary>
        public string AssignPropertyTemplateConfig => configService.GetConfig(nameof(AssignPropertyTemplateConfig));

        /// <summary>The Order of each component, comma separated, as last saved.</summary>
        public string ComponentsOrderInAssignPropertiesAndTemplates => configService.GetConfig(nameof(ComponentsOrderInAssignPropertiesAndTemplates));

        public ObservableCollection<Control> AssignPropertiesAndTemplatesComponents { get; set; } = [];

        /// <summary>The template applied to each part number, with its colour (kept between sessions).</summary>
        public List<PartsPropertiesXMLModel> ColorInPartNumber { get; set; } = [];

        /// <summary>Joins the page's view: its Loaded restores the state, its Unloaded saves it (FinalAction).</summary>
        public void AttachView(FrameworkElement view)
        {
            View = view;
            view.Loaded += OnApplicationStartup;
            view.Unloaded += (_, _) => FinalAction();
        }

        private int GetCATIAVersion() => CatiaApp.Application?.SystemConfiguration.Version ?? 0;

        /// <summary>The templates from the data layer and the applied-template state from the local table.</summary>
        internal void LoadStates()
        {
            var response = _propertyModelService.GetAllAsync().GetAwaiter().GetResult();
            PropertyTemplates = new(response.IsSuccess ? (List<PropertyModelDto>)response.Body : []);
            ColorInPartNumber = MySqliteHelper.GetPartsPropertiesXMLModels();
            _statesLoaded = true;
        }

        /// <summary>Keeps the page's size when KeepLastBrowseSize is on.</summary>
        private void SaveStates()
        {
            if (KeepLastBrowseSize) SaveViewSize();
        }

        private void SaveViewSize()
        {
            if (View != null)
                MySqliteHelper.SaveWindowSizeModel(new WindowSizeModel { Name = "AssignPropertyTemplateViewModel", Height = View.ActualHeight, Width = View.ActualWidth });
        }

        private void SaveComponentsCustomizationSet()
        {
            if (AssignPropertiesAndTemplatesComponents.Count > 0)
                configService.SaveConfig(new SysConfig
                {
                    Key = nameof(ComponentsOrderInAssignPropertiesAndTemplates),
                    Value = string.Join(",", AssignPropertiesAndTemplatesComponents.Select(c => c.Order))
                });
        }

        /// <summary>The panels are a plain dock panel (no docking manager is served here): it has no layout to restore.</summary>
        private static void TryRestoreLayout(FrameworkElement manager, string layout)
        {
        }

        /// <summary>Left empty: ApplyPropertyTemplateToProperty, which its call's comment names, is nowhere.</summary>
        private void ApplyPropertiesIterativly()
        {
        }

        /// <summary>The selected nodes with the nodes ticked in the tree, as a new list.</summary>
        private List<ProductInfoExcelDTO> CollectSelectedNodes(ObservableCollection<ProductInfoExcelDTO> selected) =>
            selected.Union((ProductInfoList ?? []).SelectMany(BomService.Flatten).Where(n => n.IsItemSelected)).ToList();

        /// <summary>The tree without the nodes; they are taken out of their parents too.</summary>
        private static List<ProductInfoExcelDTO> RemoveNodesFromTree(List<ProductInfoExcelDTO> nodes, ObservableCollection<ProductInfoExcelDTO> tree)
        {
            foreach (var node in (tree ?? []).SelectMany(BomService.Flatten).ToList())
                foreach (var child in node.ProductInfoDTOs.Where(nodes.Contains).ToList())
                    node.ProductInfoDTOs.Remove(child);
            return (tree ?? []).Where(n => !nodes.Contains(n)).ToList();
        }

        internal void GetTree()
        {
            var root = BomService.ReadActiveDocument(CatiaApp.Application);
            foreach (var node in BomService.Flatten(root))
            {
                var state = ColorInPartNumber.FirstOrDefault(c => c.PartNumber == node.PartNumber);
                node.PropertyTemplateName = state?.PropertyTemplateName;
                node.IsHavePropertyColor = state?.Color;
            }
            SelectedTreeNodes.Clear();
            SelectedProductProperties = null;
            ProductInfoList = [root];
            GetTreeStatus = $"{root.PartNumber}: {BomService.Flatten(root).Count()}";
            GetCatiaVersion();
        }

        private void ClearTree()
        {
            SelectedTreeNodes.Clear();
            SelectedProductProperties = null;
            ProductInfoList = null;
            GetTreeStatus = "";
        }

        internal void TreeViewSelectedItemChanged(ProductInfoExcelDTO node)
        {
            SelectedTreeNodes.Clear();
            if (node != null) SelectedTreeNodes.Add(node);
            SelectedProductProperties = node?.PropertyKeyValues;
            if (!IsHighLightInCATIA || node?.Product == null || CatiaApp.Application?.ActiveDocument is not { } document) return;
            document.Selection.Clear();
            document.Selection.Add(node.Product);
            if (IsReframeOnInCATIA) CatiaApp.Application.StartCommand("Reframe On");
        }

        /// <summary>Hides in CATIA every product that is neither the selected one, inside it, nor one of its parents.</summary>
        internal void IsolateOnePart()
        {
            var target = SelectedTreeNodes.FirstOrDefault();
            if (target?.Product == null || ProductInfoList == null) return;
            var keep = BomService.Flatten(target).ToHashSet();
            for (var parent = target.ParentProductInfo as ProductInfoExcelDTO; parent != null; parent = parent.ParentProductInfo as ProductInfoExcelDTO)
                keep.Add(parent);

            var selection = CatiaApp.Application.ActiveDocument.Selection;
            selection.Clear();
            foreach (var node in ProductInfoList.SelectMany(BomService.Flatten).Where(n => !keep.Contains(n) && n.Product != null))
                selection.Add(node.Product);
            selection.VisProperties.SetShow(CatVisPropertyShow.catVisPropertyNoShowAttr);
            selection.Clear();
            foreach (var node in keep.Where(n => n.Product != null)) selection.Add(node.Product);
            selection.VisProperties.SetShow(CatVisPropertyShow.catVisPropertyShowAttr);
            selection.Clear();
        }

        private void AddOnePropertyToProduct()
        {
            if (string.IsNullOrWhiteSpace(NewPropertyName)) return;
            SelectedTreeNodes.FirstOrDefault()?.AddProperty(NewPropertyName.Trim(), NewPropertyValue ?? "");
        }

        /// <summary>
        /// Gives the selected products the template's properties (the named one, else the selected template). In
        /// cover mode a property they already have takes the template's value, otherwise it is kept.
        /// </summary>
        internal void ApplyPropertyTemplate(string name)
        {
            var template = PropertyTemplates?.FirstOrDefault(t => t.Name == name) ?? SelectedPropertyTemplate;
            if (template == null) return;
            foreach (var node in CollectSelectedNodes(SelectedTreeNodes))
            {
                foreach (var (key, value) in template.Properties)
                    if (IsCoverPropertyMode || node.PropertyKeyValues?.Any(p => p.Key == key) != true)
                        node.AddProperty(key, value);
                node.PropertyTemplateName = template.Name;
                node.IsHavePropertyColor = ColorInPropertyTemplate;
                ColorInPartNumber.RemoveAll(c => c.PartNumber == node.PartNumber);
                ColorInPartNumber.Add(new PartsPropertiesXMLModel { PartNumber = node.PartNumber, PropertyTemplateName = template.Name, Color = ColorInPropertyTemplate });
            }
        }

        /// <summary>The material shown in the BOM for the selected products.</summary>
        private void ApplyMaterial(string material)
        {
            foreach (var node in CollectSelectedNodes(SelectedTreeNodes)) node.Material = material;
        }

        /// <summary>Writes every node's properties into CATIA (see BomService.WriteProperties).</summary>
        internal void SaveParametersToCATIA()
        {
            foreach (var node in (ProductInfoList ?? []).SelectMany(BomService.Flatten).Where(n => n.Product != null))
                BomService.WriteProperties(node);
        }

        /// <summary>Replaces the stored templates by the page's list (rows without a name are dropped).</summary>
        internal void UpdatePropertyTemplates()
        {
            if (PropertyTemplates == null) return;
            var templates = PropertyTemplates.Where(t => !string.IsNullOrWhiteSpace(t.Name)).ToList();
            _propertyModelService.DeleteAllAsync().GetAwaiter().GetResult();
            if (templates.Count > 0) _propertyModelService.AddMultiAsync(templates).GetAwaiter().GetResult();
        }

        private void ImportPropertyFromBom()
        {
            var dialog = new OpenFileDialog { Filter = "Excel|*.xlsx" };
            if (ProductInfoList?.Count > 0 && dialog.ShowDialog() == true) ImportPropertyFromBom(dialog.FileName);
        }

        /// <summary>Properties from the first sheet of a BOM file, for the nodes whose part numbers it lists.</summary>
        internal void ImportPropertyFromBom(string path)
        {
            var rows = MiniExcel.Query(path, useHeaderRow: true).Cast<IDictionary<string, object>>();
            GetTreeStatus = BomService.ImportProperties(rows, ProductInfoList, TheIgnoredColumnNamesAtImportPropsFromBom).ToString();
        }

        /// <summary>The BOM window, with this page's tree and its export depth.</summary>
        private void OpenBomView()
        {
            var viewModel = Container.Resolve<ExportBomViewModel>();
            viewModel.MaxLayer = IsExportAllSubNodel || ExportSubLayerIndex <= 0 ? int.MaxValue : ExportSubLayerIndex;
            if (ProductInfoList?.Count > 0)
            {
                viewModel.ProductInfoList = ProductInfoList;
                viewModel.BuildSheets();
            }
            new ExportBomView { DataContext = viewModel }.Show();
        }
    }
}
