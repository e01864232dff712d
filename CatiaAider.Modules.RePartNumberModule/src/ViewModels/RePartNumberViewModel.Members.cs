using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Xaml.Models.Demo;
using System.Windows.Xaml.ProgramConfig;
using CatiaAider.Modules.RePartNumberModule.Models;
using CatiaAider.Modules.RePartNumberModule.Services;
using CatiaAider.Services;
using CatiaInterop.Shared.Interfaces;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Application = INFITF.Application;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels;

/// <summary>
/// The renumbering page: read the assembly tree, preview and write new part numbers, save the
/// renamed documents.
/// </summary>
public partial class RePartNumberViewModel
{
    private readonly ICatia _catiaApp;
    private readonly TagSettingService _tagSettingService;
    private readonly IDialogService _dialogService;
    private readonly UiService _uiService = new();
    private readonly StatusLog _logger = new();
    private readonly Dictionary<string, string> _allReferenceProductDictionary = new();
    private readonly List<ProductInfoCatia> _fromCatiaCollection = new();
    private readonly ConcurrentDictionary<string, int> row = new();
    private Application _app;
    private string _selectedFolderForSaveNodes;
    private DateTime _time;
    private int _sumCommand;

    public RePartNumberViewModel(ICatia catiaApp, IAppConfig appConfig, IDialogService dialogService)
    {
        _catiaApp = catiaApp;
        _tagSettingService = new TagSettingService(appConfig);
        _dialogService = dialogService;
        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>();

        GetTreeCommand = new DelegateCommand(() => Run(GetTree));
        ClearAllProductInfoCommand = new DelegateCommand(() => ClearProductInfos(ProductInfoList));
        RemoveSelectedNodesCommand = new DelegateCommand(RemoveSelectedNodes);
        TreeViewSelectedItemChangedCommand = new DelegateCommand<ProductInfoRePartNumberDTO>(node =>
        {
            if (node is not null) Run(() => LocateReferenceProduct(node));
        });
        NewRePartNumberPreviewCommand = new DelegateCommand<string>(mode => Run(() => NewRePartNumberPreview(mode)));
        GetPartNumberCommand = new DelegateCommand(() => Run(GetPartNumber));
        ReInstanceNameCommand = new DelegateCommand(() => Run(ReInstanceName));
        ExcuteToCATIACommand = new DelegateCommand(() => Run(() =>
        {
            SaveGlobalOptions();
            ApplyPartNumbersToCatia();
        }));
        SaveNodesCommand = new DelegateCommand<string>(target => Run(() => SaveNodes(target)));
    }

    public ObservableCollection<ProductInfoRePartNumberDTO> ProductInfoList
    {
        get => GetProperty<ObservableCollection<ProductInfoRePartNumberDTO>>();
        set => SetProperty(value);
    }

    public ProductInfoRePartNumberDTO SelectedProductInfoRePartNumber
    {
        get => GetProperty<ProductInfoRePartNumberDTO>();
        set => SetProperty(value);
    }

    public string GetTreeStatus
    {
        get => GetProperty<string>();
        set => SetProperty(value);
    }

    public bool IsNotUnitMode
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    /// <summary>"NewPartNumber" (numbers made from prefix, index and suffix) or "RePartNumber" (the current ones edited).</summary>
    public string CreateMode { get; set; }

    public bool IsTrimSpace { get; set; }

    public bool IsClearChinese { get; set; }

    public bool IsClearInvalid { get; set; }

    /// <summary>Names that mark a unit: with unit renaming on, such a node takes the unit prefix and suffix.</summary>
    public IEnumerable<string> AttentionSet { get; set; } = Array.Empty<string>();

    public IEnumerable<string> CollectionPrdName { get; set; } = Array.Empty<string>();

    public RePartNumberConfig RePartNumberConfigRegion { get; } = new();

    public SaveTreeConfig SaveTreeConfigRegion { get; } = new();

    public ObservableCollection<SaveTreeResultItem> AllSaveTreeResultItem { get; set; }

    private TaskBarAvalonService _taskBarAvalonService => new();

    private IRegionManager _regionManager => _container?.Resolve<IRegionManager>();

    /// <summary>Runs a command against the connected CATIA, through the base's error handling.</summary>
    private void Run(Action action) => ExcuteAction(() =>
    {
        _app = _catiaApp.GetCATIA();
        action();
    });

    private void ClickAnimate(string name)
    {
        _time = DateTime.Now;
        _sumCommand++;
        _ = _logger.AddLog($"开始：{name}", StatusType.Loading);
    }

    private void DoWhenExcuteCatiaCompleted(DateTime start, int count, string message)
    {
        // Nothing has run yet when the container finishes building the view model.
        if (_sumCommand == 0) return;
        IsExcuteToCATIABtnAnimate = false;
        _ = _logger.AddLog($"完成，用时{(DateTime.Now - start).TotalSeconds:F1}秒，共{count}项。{message}", StatusType.Success);
    }

    /// <summary>The node takes the name as its part number and, when file names follow, as its file name.</summary>
    private static void SetProductInfoDtoNameReference(ProductInfoRePartNumberDTO productInfo, string name, bool changeFileName)
    {
        productInfo.PartNumber = name;
        if (changeFileName && productInfo.ReferenceProduct is not null)
            productInfo.NewFullName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(productInfo.ReferenceProduct) ?? string.Empty,
                name + System.IO.Path.GetExtension(productInfo.ReferenceProduct));
    }

    /// <summary>
    /// New part numbers for every effective node of the tree, shown before anything is written. New
    /// numbers count up from each root's initial index, one per reference (repeated references share
    /// theirs); otherwise each current number is edited by the replace, add and clean settings.
    /// </summary>
    private void NewRePartNumberPreview(string mode)
    {
        ClickAnimate(mode);
        CreateMode = mode;
        _allReferenceProductDictionary.Clear();
        var none = new List<string>();
        foreach (var root in ProductInfoList)
        {
            int index = root.InitialIndex;
            foreach (var node in PartNumberCreator.Nodes(root))
            {
                string name = node.PartNumber ?? string.Empty;
                if (node.IsEffectiveRePartNumber && mode is "NewPartNumber")
                {
                    if (node.ReferenceProduct is null || !_allReferenceProductDictionary.TryGetValue(node.ReferenceProduct, out name))
                    {
                        name = $"{Prefix_RePartNumber_RePartNumber}{index++}{Suffix_RePartNumber_RePartNumber}";
                        if (node.ReferenceProduct is not null) _allReferenceProductDictionary[node.ReferenceProduct] = name;
                    }
                }
                else if (node.IsEffectiveRePartNumber)
                {
                    name = EditPartNumber(name);
                }

                CreateNewLine(node, none, none, none, none, name, node.Parent is not null);
            }
        }

        HasPreviewed = true;
        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>(ProductInfoList);
    }

    /// <summary>Replace, then add the start and end strings, then clean spaces, Chinese and characters no file name takes.</summary>
    private string EditPartNumber(string name)
    {
        if (!string.IsNullOrEmpty(OriginString_ReplaceString_RePartNumber))
            name = name.Replace(OriginString_ReplaceString_RePartNumber, ReplacedString_ReplaceString_RePartNumber ?? string.Empty);
        name = $"{Prefix_AddString_RePartNumber}{name}{Suffix_AddString_RePartNumber}";
        if (IsTrimSpace) name = name.Replace(" ", string.Empty);
        if (IsClearChinese) name = Regex.Replace(name, @"[\u4e00-\u9fa5]", string.Empty);
        if (IsClearInvalid) name = Regex.Replace(name, @"[\\/:*?""<>|]", string.Empty);
        return name;
    }

    /// <summary>Takes the part numbers back from CATIA, dropping a preview that was not written.</summary>
    private void GetPartNumber()
    {
        foreach (var node in ProductInfoList.SelectMany(PartNumberCreator.Nodes).Where(n => n.Product is not null))
            node.PartNumber = node.Product.PartNumber;
        HasPreviewed = false;
        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>(ProductInfoList);
    }

    /// <summary>Names each instance after its part number, counting instances of one number under one parent: "P1.1", "P1.2".</summary>
    private void ReInstanceName()
    {
        foreach (var node in ProductInfoList.SelectMany(PartNumberCreator.Nodes).Where(n => n.Parent is not null && n.Product is not null))
        {
            int before = node.Parent.Children.OfType<ProductInfoRePartNumberDTO>().TakeWhile(s => s != node)
                .Count(s => s.Product?.PartNumber == node.Product.PartNumber);
            node.Product.Name = $"{node.Product.PartNumber}.{before + 1}";
        }
    }

    /// <summary>Takes the nodes selected in the tree out of it; CATIA is not changed.</summary>
    private void RemoveSelectedNodes()
    {
        foreach (var node in SelectedTreeNodes?.ToList() ?? new List<ProductInfoRePartNumberDTO>())
        {
            if (node.Parent is { } parent) parent.Children.Remove(node);
            else ProductInfoList.Remove(node);
        }
        SelectedTreeNodes?.Clear();
        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>(ProductInfoList);
    }

    /// <summary>"SaveToSelectFolder" asks for the folder; otherwise the tree is saved in the active document's folder.</summary>
    private void SaveNodes(string target)
    {
        if (target is "SaveToSelectFolder")
        {
            _selectedFolderForSaveNodes = null;
            SelectSaveFolder(target);
        }
        else
        {
            var document = _app.ActiveDocument;
            _selectedFolderForSaveNodes = document.FullName[..^document.Name.Length];
        }

        if (_selectedFolderForSaveNodes is not null) SaveNodesCommandMethod(target);
    }

    /// <summary>Every line goes to the log file; those to show also become rows of the result window.</summary>
    private static void LogSaveTreeInfo(ObservableCollection<SaveTreeResultItem> results, bool isShow, string message)
    {
        Logger.InfoLineTimeStampToLogFile(message);
        if (!isShow) return;
        bool failed = message.StartsWith("保存失败");
        results.Add(new SaveTreeResultItem
        {
            StatusKind = failed ? SaveTreeStatus.Failed : SaveTreeStatus.Info,
            Status = failed ? "失败" : "信息",
            Reason = message
        });
    }

    private void ShowSaveTreeResult(ObservableCollection<SaveTreeResultItem> results)
    {
        int failed = results.Count(r => r.StatusKind == SaveTreeStatus.Failed);
        var result = new SaveTreeResultViewModel("保存结果", $"共{results.Count}条记录，{failed}项失败。", Logger.LogFile, results);
        _dialogService.ShowDialog("SaveTreeResultView", result, null);
    }

    /// <summary>The part numbers below the node, each after a '/'.</summary>
    private static string GetAllChildPrdName(ProductInfoRePartNumberDTO productInfo, string names) =>
        productInfo.Children.OfType<ProductInfoRePartNumberDTO>().Aggregate(names, (all, child) => GetAllChildPrdName(child, $"{all}/{child.PartNumber}"));

    /// <summary>The names along the parent path become the names a folder keyword is looked for in.</summary>
    private string GetAllParentPrdName(string parentPath)
    {
        CollectionPrdName = parentPath.Split('/');
        return parentPath;
    }
}
