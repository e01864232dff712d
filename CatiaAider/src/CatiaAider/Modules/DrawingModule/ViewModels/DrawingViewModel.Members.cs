using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using CatiaAider.Modules.DrawingModule.Impl;
using CatiaAider.Modules.DrawingModule.Models;
using CatiaAider.Modules.DrawingModule.Views;
using CatiaInterop.Shared.Interfaces;
using INFITF;
using INFITF.AiderExtensions;
using MiniExcelLibs;
using Prism.Commands;
using Prism.Events;

namespace CatiaAider.Modules.DrawingModule.ViewModels;

public partial class DrawingViewModel
{
    private readonly ICatia _catia;
    private readonly IDrawingViewImpl _impl;

    public DrawingViewModel(ICatia catia, IEventAggregator eventAggregator, DrawingSettingViewModel drawSetting) : base(eventAggregator)
    {
        _catia = catia;
        ViewName = "DrawingView";
        DrawSetting = drawSetting;
        ProductInfoTree = new();
        SelectedTreeNodes = new();
        SelectedProductProperties = new();
        _impl = new DrawingViewImpl(this, catia);

        GetTreeCommand = new DelegateCommand(GetTreeAction);
        AddOneNodeToTreeCommand = new DelegateCommand(() => ExcuteAction(AddOneNodeToTree));
        ClearTreeCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(ClearTree));
        RemoveSelectedNodesCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() =>
            _impl.RemoveSelectedNodesAction(ProductInfoTree, SelectedTreeNodes)));
        SelectAllNodeCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(SelectAllNodes));
        TreeViewSelectedItemChangedCommand = new DelegateCommand<ProductInfoDrawingDTO>(node => ExcuteActionWithoutCATIA(() =>
            _impl.TreeViewSelectedItemChangedAction(node)));
        GetSelectedProductProjectOrentationCommand = new DelegateCommand<string>(type => ExcuteAction(() =>
            _impl.GetSelectedProductProjectOrentationAction(type)));
        ReSpecifyDirectionCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(ReSpecifyDirection));
        EnsureDirectionCommand = new DelegateCommand(() => ExcuteAction(EnsureDirection));
        DrawingCommand = new DelegateCommand<string>(type => ExcuteAction(() => _impl.DrawingAction(type)));
    }

    /// <summary>The commands that take a WPF grid (made in FinalAction, so the view model builds without WPF).</summary>
    private void CreateGridCommands() =>
        PreviewBomCommand = new DelegateCommand<DataGrid>(grid => ExcuteActionWithoutCATIA(() => PreviewBom(grid)));

    /// <summary>The connected CATIA.</summary>
    private Application catia => _catia.App ?? throw new InvalidOperationException("CATIA未连接");

    /// <summary>Horizontal direction of the front view: "X", "Y", "X轴负方向" or "Y轴负方向" (else taken from the vertical one).</summary>
    public string DefaultHCheck
    {
        get => GetProperty("X");
        set => SetProperty(value);
    }

    /// <summary>Vertical direction of the front view, as DefaultHCheck (else taken from the horizontal one).</summary>
    public string DefaultVCheck
    {
        get => GetProperty<string>();
        set => SetProperty(value);
    }

    public bool IsUserSelectDirection
    {
        get => GetProperty(false);
        set => SetProperty(value);
    }

    /// <summary>The products to draw, one list per orientation read; drawing empties it.</summary>
    public ObservableCollection<List<ProjectModel>> ExportProjectPageModels { get; } = new();

    /// <summary>Set once a frame was fitted to the views.</summary>
    public bool ScaleLock
    {
        get => GetProperty(false);
        set => SetProperty(value);
    }

    /// <summary>The sizes of the model being drawn in each of its views.</summary>
    public List<CatiaModel> CatiaModelList { get; set; } = new();

    public string OneDrawingCommandToolTip
    {
        get => GetProperty<string>();
        set => SetProperty(value);
    }

    public string DrawingDirectionTipText
    {
        get => GetProperty<string>();
        set => SetProperty(value);
    }

    /// <summary>Every node of the tree, parents before their children.</summary>
    public IEnumerable<ProductInfoDrawingDTO> AllTreeNodes() => ProductInfoTree.SelectMany(Descendants);

    internal static IEnumerable<ProductInfoDrawingDTO> Descendants(ProductInfoDrawingDTO node) =>
        new[] { node }.Concat(node.Children.SelectMany(Descendants));

    /// <summary>The product selected in CATIA, with everything below it, as a new root of the tree.</summary>
    private void AddOneNodeToTree()
    {
        var selection = catia.ActiveDocument?.Selection;
        if (selection == null || selection.Count == 0 || selection.Item(1).Value is not ProductStructureTypeLib.Product product)
            throw new InvalidOperationException("请先在CATIA中选择一个产品或零件");
        ProductInfoTree.Add(ConvertProductInfoToDTO(product.PackageExtGetTreeItem()));
    }

    private void ClearTree()
    {
        ProductInfoTree.Clear();
        SelectedTreeNodes.Clear();
        ExportProjectPageModels.Clear();
    }

    private void SelectAllNodes()
    {
        SelectedTreeNodes.Clear();
        foreach (var node in AllTreeNodes())
        {
            node.IsItemSelected = true;
            SelectedTreeNodes.Add(node);
        }
    }

    /// <summary>Shows the direction choices so the user can give the front view's directions.</summary>
    private void ReSpecifyDirection()
    {
        IsUserSelectDirection = true;
        ReDirectionControlVisible = "Visible";
    }

    /// <summary>Takes the chosen directions for the selected products and hides the choices.</summary>
    private void EnsureDirection()
    {
        ExportProjectPageModels.Clear();
        _impl.GetSelectedProductProjectOrentationAction("EachProduct");
        ReDirectionControlVisible = "Collapsed";
    }

    /// <summary>
    /// The BOM workbook (ExcelPath, first row = titles) shown in the grid; each row is copied into a Dictionary, whose
    /// public indexer the grid's [title] bindings read (MiniExcel's rows have none).
    /// </summary>
    private void PreviewBom(DataGrid grid)
    {
        Rows = MiniExcel.Query(ExcelPath, useHeaderRow: true).Cast<IDictionary<string, object>>()
            .Select(row => new Dictionary<string, object>(row)).ToList();
        BomColumns = new(MiniExcel.GetColumns(ExcelPath, useHeaderRow: true));
        IsHaveBOMData = Rows.Any();
        if (grid != null) BomGrid.Show(grid, BomColumns, Rows);
    }

    private void UpdateOneDrawingCommandToolTip() =>
        OneDrawingCommandToolTip = "图幅: " + string.Join("/", new[] { (IsA0Selected, "A0"), (IsA1Selected, "A1"), (IsA2Selected, "A2"),
            (IsA3Selected, "A3"), (IsA4HSelected, "A4H"), (IsA4Selected, "A4") }.Where(s => s.Item1).Select(s => s.Item2));

    private void UpdateDirectionImageAndTipText() =>
        DrawingDirectionTipText = string.Join("、", new[] { (IsTopViewSelected, "俯视图"), (IsBottomViewSelected, "仰视图"),
            (IsLeftViewSelected, "左视图"), (IsRightViewSelected, "右视图") }.Where(s => s.Item1).Select(s => s.Item2));

    /// <summary>Nothing says which controls the import depth shows or hides; left empty.</summary>
    private void UpdateShowImportDrawingDepthVisible()
    {
    }
}
