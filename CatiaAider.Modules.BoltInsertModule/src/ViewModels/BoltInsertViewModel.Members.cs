/*
 * Sets up the bolt insert page: the constructor binds each command to its action, subscribes to
 * run progress on the UI thread, and lists the deployable CAA versions. It also restores the
 * user's nut/washer library from configuration. Document prefers a document fixed by a hole check
 * and otherwise follows CATIA's active document. ResetSource drops that document together with the
 * cached holes and bolts. Nut/washer insertion is dispatched by a mode string to
 * NutWasherInsertService with this view model as input. Log lines go through a small wrapper that
 * tags them with the page's source name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Service;
using CatiaAider.Modules.BoltInsertModule.Service;
using CatiaAider.Shared.Helpers;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using INFITF;
using Prism.Commands;
using Prism.Events;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels;

/// <summary>The page's construction, its CATIA session, the shared hole/bolt lists and the library pickers.</summary>
public partial class BoltInsertViewModel
{
    /// <summary>
    /// This is created in the constructor from the injected log service and shared with other code
    /// in the module.
    /// </summary>
    internal readonly BoltInsertLogger _logger;

    private readonly BackgroundProcessController backwardProcesseController = new();

    /// <summary>
    /// When null, Document falls back to the active document. ResetSource puts it back to null.
    /// </summary>
    private Document _document;

    public BoltInsertViewModel(IEventAggregator eventAggregator, ILogService logService) : base(eventAggregator)
    {
        _logger = new BoltInsertLogger(logService);
        // The page's options are read before the insert so the run uses what the page currently
        // shows.
        STDInsertCommand = new DelegateCommand<string>(p => ExcuteAction(() =>
        {
            ReadBoltInformation();
            STDInsertAction(p);
        }));
        TestCaaGetHoleInfoCommand = new DelegateCommand(() => ExcuteAction(TestCaaGetHoleInfoAction));
        DeployCaaCommand = new DelegateCommand(() => ExcuteAction(DeployCaaAction));
        UninstallCaaCommand = new DelegateCommand(() => ExcuteAction(UninstallCaaAction));
        TestCaaDllCommand = new DelegateCommand(() => ExcuteAction(TestCaaDllAction));
        NutWasherInsertCommand = new DelegateCommand<string>(p => ExcuteAction(() => NutWasherInsertAction(p)));
        // The author library pickers write straight into Settings. The user library pickers set
        // this view model's properties instead.
        SelectAuthorBoltLibraryCommand = new DelegateCommand(() => PickFile(p => Settings.AuthorBoltLibraryFilePath = p));
        SelectAuthorShimLibraryCommand = new DelegateCommand(() => PickFile(p => Settings.AuthorShimLibraryFilePath = p));
        SelectAuthorNutLibraryCommand = new DelegateCommand(() => PickFile(p => Settings.AuthorNutWasherLibraryFilePath = p));
        SelectUserBoltLibraryCommand = new DelegateCommand(() => PickFile(p => UserBoltLibraryFilePath = p));
        SelectUserShimLibraryCommand = new DelegateCommand(() => PickFile(p => UserShimLibraryFilePath = p));
        SelectUserNewBoltLibraryCommand = new DelegateCommand(() => PickFile(p => UserNewBoltLibraryFilePath = p));
        // SetUserNutWasherLibraryPath is used here because, unlike a plain setter, it also stores
        // the path in configuration.
        SelectUserNutLibraryCommand = new DelegateCommand(() => PickFile(SetUserNutWasherLibraryPath));
        SelectTheSaveAsFolderOfUserBoltCommand = new DelegateCommand(() => PickFolder(p => TheBoltSavePath = p));
        SelectTheSaveAsFolderOfUserShimCommand = new DelegateCommand(() => PickFolder(p => TheShimSavePath = p));
        // Subscription stays null when no aggregator is passed. UIThread delivery lets
        // UpateProgress touch bound properties.
        Subscription = eventAggregator?.GetEvent<BoltOrShimProgressUpdateEvent>().Subscribe(UpateProgress, ThreadOption.UIThread);
        // A null result becomes an empty list. In that case SelectedCaaVersion is null.
        CaaAvailableVersions = new ObservableCollection<string>(CaaDeployService.GetAvailableVersions() ?? new List<string>());
        SelectedCaaVersion = CaaAvailableVersions.FirstOrDefault();
        // This reads back the path stored by SetUserNutWasherLibraryPath. When nothing is stored,
        // the property keeps its default.
        if (TryGetUserNutWasherLibraryPath(out var nutWasherLibraryPath)) NutWasherLibraryFilePath = nutWasherLibraryPath;
    }

    /// <summary>Inserts nuts/washers on bolts: "CylinderAndPlane", "BoltThreadAndPlane" or "TwoPlanes".</summary>
    public DelegateCommand<string> NutWasherInsertCommand { get; private set; }

    public INFITF.Application Application => CatiaApp.Application;

    /// <summary>The document the page works in: the one a hole check set, else CATIA's active document.</summary>
    public Document Document
    {
        // The getter yields null when CATIA is not connected and no document was fixed.
        get => _document ?? Application?.ActiveDocument;
        set => _document = value;
    }

    public Selection Selection => Document?.Selection;

    /// <summary>The holes of the last hole check, shared with the pages that place parts on them.</summary>
    public ObservableCollection<HoleInfo> CachedHoleInfos { get; } = new();

    /// <summary>The bolts inserted since the last reset (red: inserted by the quick insert).</summary>
    public List<BoltInfo> CachedBoltInfos { get; } = new();

    /// <summary>Empties the shared lists and the document of the last check.</summary>
    public void ResetSource()
    {
        CachedHoleInfos.Clear();
        CachedBoltInfos.Clear();
        // Clearing the override makes Document follow CATIA's active document again.
        _document = null;
    }

    public bool HasNut => IsInsertNut;

    public bool HasWasher => IsInsertFlatWasher || IsInsertSpringWasher;

    public bool HasShim => IsInsertShim;

    /// <summary>Place components of the target bolt's own specification instead of the blue (chosen) bolts.</summary>
    public bool? IsSameSpecAsTargetBolt { get; set; }

    // The aggregated component library (legacy catalogue folders) and the virtual part made for a bolt.
    public string ProductType { get; set; }
    public string RootPath { get; set; }
    public Dictionary<double, string> SpecificationPolymerizedLibrary { get; set; } = new();
    public double Diameter { get; set; }
    public string Rule { get; set; }
    public string Suffix { get; set; }
    public double Length { get; set; }
    public string VirtualPartBodyParameterName { get; set; }
    public string ToringBallOrToringCylinder { get; set; }

    /// <summary>
    /// When there is no document, or the mode string is not one of the three cases, nothing is
    /// done.
    /// </summary>
    private void NutWasherInsertAction(string mode)
    {
        var product = Document?.Product;
        if (product is null) return;
        switch (mode)
        {
            case "CylinderAndPlane": NutWasherInsertService.InsertByCylinderAndPlaneFace(product, this); break;
            case "BoltThreadAndPlane": NutWasherInsertService.InsertByBoltThreadAndPlaneFace(product, this); break;
            case "TwoPlanes": NutWasherInsertService.InsertByTwoPlaneFaces(product, this); break;
        }
    }

    /// <summary>Keeps the user's nut/washer library where TryGetUserNutWasherLibraryPath reads it back.</summary>
    public void SetUserNutWasherLibraryPath(string path)
    {
        NutWasherLibraryFilePath = path;
        // The key is entries 3 and 1 of CaaDebugger.global_8 concatenated, then a colon, then
        // entry 5. TryGetUserNutWasherLibraryPath must read the same key.
        ConfigHelper.SetValue($"{CaaDebugger.global_8[3]}{CaaDebugger.global_8[1]}:{CaaDebugger.global_8[5]}", path);
    }

    private bool HqWt0rSVBvG() => false;

    private static void PickFile(Action<string> set)
    {
        // Workbooks are offered first, and any file can still be chosen. Cancelling leaves the
        // target unchanged.
        var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx|All files (*.*)|*.*" };
        if (dialog.ShowDialog() == true) set(dialog.FileName);
    }

    private static void PickFolder(Action<string> set)
    {
        var dialog = new Microsoft.Win32.OpenFolderDialog();
        // Cancelling leaves the target unchanged.
        if (dialog.ShowDialog() == true) set(dialog.FolderName);
    }
}

/// <summary>The page's log lines, written to the program's log.</summary>
public class BoltInsertLogger(ILogService log)
{
    /// <summary>
    /// Every line from this wrapper is tagged with this source.
    /// </summary>
    private const string Source = "BoltInsert";

    /// <summary>
    /// When no log service was given, each method does nothing.
    /// </summary>
    public void Info(string message, bool isNewLine = false) => log?.Info(message, Source);

    public void Warn(string message) => log?.Warning(message, Source);

    /// <summary>
    /// The log's error entry takes an exception, so the message is passed wrapped in an
    /// InvalidOperationException.
    /// </summary>
    public void Error(string message) => log?.Error(new InvalidOperationException(message), Source);
}
