/*
 * Backs a CATIA modeling-help view with a set of commands and many user options. Every option
 * property has no field of its own: its getter reads from the IAppConfig store and its setter
 * writes back to it, so values live in the settings store rather than in this object. The
 * FinalAction override builds the file-picking and path-opening commands. Each of those is wrapped
 * in ExcuteActionWithoutCATIA, except the weld-gun model command, which goes through ExcuteAction
 * and the CATIA connection held in _catia.
 */
using System;
using System.Diagnostics;
using System.IO;
using CatiaInterop.Shared.Interfaces;
using Prism.Commands;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.ProgramConfig;

namespace CatiaAider.Modules.ModelingHelpModule.ViewModels;

/// <summary>
/// 计划设计预制管理类
/// </summary>
public class PlanDesignViewModel : MyBindableBase
{
    /// <summary>
    /// Only OpenWeldGunModelFileCommand uses this, reading its App at run time, so a connection
    /// made after construction is still seen.
    /// </summary>
    private readonly ICatia _catia;

    /// <summary>The settings store the options below are kept in.</summary>
    private IAppConfig App { get; }

    /// <summary>
    /// Only stores the dependencies; no command is created here, so every command property is still
    /// null when the constructor returns.
    /// </summary>
    public PlanDesignViewModel(IAppConfig appConfig, ICatia catia)
    {
        App = appConfig;
        _catia = catia;
        ViewName = "ModelingHelpView";
    }

    /// <summary>
    /// The lambdas below read path properties when they execute, not when they are built, so a path
    /// chosen later is the one acted on.
    /// </summary>
    public override void FinalAction()
    {
        // A dialog filter is description|patterns pairs, with patterns split by semicolons; one
        // pair here gives the dialog a single choice covering both extensions.
        const string excel = "Excel (*.xlsx;*.xls)|*.xlsx;*.xls";
        // Each select command passes a setter and the matching property name, so SelectFile can
        // store the pick and notify the right binding; nameof keeps that name correct if the
        // property is renamed.
        SelectWeldGunExcelFileCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() =>
            SelectFile(excel, path => WeldGunExcelFilePath = path, nameof(WeldGunExcelFilePath))));
        SelectSpotBallExcelFileCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() =>
            SelectFile(excel, path => SpotBallExcelFilePath = path, nameof(SpotBallExcelFilePath))));
        SelectWeldGunModelFileCommand = new DelegateCommand(() => ExcuteActionWithoutCATIA(() =>
            SelectFile("CATIA (*.CATPart;*.CATProduct)|*.CATPart;*.CATProduct", path => WeldGunModelFilePath = path, nameof(WeldGunModelFilePath))));
        // An existing folder is opened as is; anything else is treated as a file and its parent is
        // opened, e.g. "C:\a\b.xlsx" opens "C:\a". A null parameter gives a null directory, which
        // ShellOpen rejects with FileNotFoundException.
        OpenPathFolderCommand = new DelegateCommand<string>(path => ExcuteActionWithoutCATIA(() =>
            ShellOpen(Directory.Exists(path) ? path : Path.GetDirectoryName(path))));
        OpenPathFileCommand = new DelegateCommand<string>(path => ExcuteActionWithoutCATIA(() => ShellOpen(path)));
        // The throw expression turns a missing CATIA connection into an InvalidOperationException,
        // keeping the lambda a single expression.
        OpenWeldGunModelFileCommand = new DelegateCommand(() => ExcuteAction(() =>
            (_catia.App ?? throw new InvalidOperationException("CATIA is not connected.")).Documents.Open(WeldGunModelFilePath)));
    }

    /// <summary>Saves the file the user picks (nothing when cancelled) and tells the view.</summary>
    private void SelectFile(string filter, Action<string> save, string propertyName)
    {
        // ShowDialog returns a nullable bool, null or false when the dialog is cancelled or
        // closed, and comparing with != true treats both as "nothing picked".
        var dialog = new Microsoft.Win32.OpenFileDialog { Filter = filter };
        if (dialog.ShowDialog() != true) return;
        // The value is stored before the change is raised, so a binding that re-reads the property
        // gets the new path.
        save(dialog.FileName);
        RaisePropertyChanged(propertyName);
    }

    private static void ShellOpen(string path)
    {
        // Checking first makes a missing path fail with a FileNotFoundException that names the
        // path, before any shell call is made.
        if (!File.Exists(path) && !Directory.Exists(path)) throw new FileNotFoundException("Not found.", path);
        // UseShellExecute is false by default on .NET Core and later; setting it lets a document
        // or folder open in its associated program instead of being run as an executable.
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
    }

    /// <summary>
    /// FinalAction creates the file and folder commands (select, open, open the weld-gun model); each
    /// other command is null until something assigns it. A binding read before that gets no command.
    /// </summary>
    public DelegateCommand<string> OpenSpotSampleFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand ExtractItemCogInHybridBodyCommand { get; set => Set(ref field, value); }
    public DelegateCommand ExtractPointCoordInHybridBodyCommand { get; set => Set(ref field, value); }
    public DelegateCommand CheckDuplicatePointsInHybridBodyCommand { get; set => Set(ref field, value); }
    public DelegateCommand ExtractPointCoordInHybridBodyAndConvertPartCommand { get; set => Set(ref field, value); }
    public DelegateCommand ExtractShapeCogInHybridBodyCommand { get; set => Set(ref field, value); }
    public DelegateCommand ExtractBodyCogInPartCommand { get; set => Set(ref field, value); }
    public DelegateCommand<string> ExtractPartCogInProductCommand { get; set => Set(ref field, value); }
    public DelegateCommand<string> OpenSampleFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand IdentifyCgrBallCoordAutoCommand { get; set => Set(ref field, value); }
    public DelegateCommand ConvertCgrBallToPartCommand { get; set => Set(ref field, value); }
    public DelegateCommand IdentifyCgrBallFromPartCommand { get; set => Set(ref field, value); }
    public DelegateCommand<string> ModifyBlockCommand { get; set => Set(ref field, value); }
    public DelegateCommand InsertPlanBlockCommand { get; set => Set(ref field, value); }
    public DelegateCommand GenerateSpotBallCommand { get; set => Set(ref field, value); }
    public DelegateCommand GenerateSpotPointCommand { get; set => Set(ref field, value); }
    public DelegateCommand GenerateSpotBallAndPointCommand { get; set => Set(ref field, value); }


    public DelegateCommand ImportWeldGunBySelectedExcelDataCommand { get; set => Set(ref field, value); }
    public DelegateCommand SelectWeldGunExcelFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand SelectSpotBallExcelFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand SelectWeldGunModelFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand UseDefaultWeldGunExcelPathCommand { get; set => Set(ref field, value); }
    public DelegateCommand UseDefaultSpotBallExcelPathCommand { get; set => Set(ref field, value); }
    public DelegateCommand UseDefaultWeldGunModelPathCommand { get; set => Set(ref field, value); }
    public DelegateCommand<string> OpenPathFolderCommand { get; set => Set(ref field, value); }
    public DelegateCommand<string> OpenPathFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand OpenWeldGunModelFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand OpenWeldGunTemplateFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand OpenSpotBallTemplateFileCommand { get; set => Set(ref field, value); }
    public DelegateCommand GetBoundingBoxCommand { get; set => Set(ref field, value); }
    public DelegateCommand OpenBoundingBoxFolderCommand { get; set => Set(ref field, value); }


    /// <summary>
    /// Each option below calls GetProperty and SaveProperty with no key, only a type argument
    /// giving the value type; a setter only calls SaveProperty.
    /// </summary>
    public bool IsSpotSurfaceOneFace
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsSpotSurfaceTwoFace
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    public bool IsSpotBallInSeparatePart
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    public bool IsGenerateToDefaultTarget
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsExtractToOfficeExcel
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsExtractPanelCount
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    /// <summary>
    /// Stored as double, so the minimum spacing can hold fractional values.
    /// </summary>
    public double MiniSpaceOfSpotBall
    {
        get => App.GetProperty<double>();
        set => App.SaveProperty(value);
    }

    public bool IsConvertCgrBallToPartAnimate
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsIdentifyCgrBallFromPartAnimate
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsIdentifyCgrBallCoordAutoAnimate
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsIdentifySpotBallAnimate
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    /// <summary>
    /// Stored like the other options, so its value persists in the settings store rather than in
    /// this object.
    /// </summary>
    public bool IsCountinue
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    public string PlanBlockImagePath
    {
        get => App.GetProperty<string>();
        set => App.SaveProperty(value);
    }

    /// <summary>
    /// RotateStep is a double but ShiftStep is an int, so a shift step holds only whole numbers,
    /// and a fractional value cannot be kept.
    /// </summary>
    public double RotateStep
    {
        get => App.GetProperty<double>();
        set => App.SaveProperty(value);
    }
    public int ShiftStep
    {
        get => App.GetProperty<int>();
        set => App.SaveProperty(value);
    }

    /// <summary>
    /// Three separate booleans, one per axis; nothing here prevents several from being true at
    /// once.
    /// </summary>
    public bool IsTransFromX
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsTransFromY
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsTransFromZ
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    /// <summary>
    /// IsLocatorAndClamp is its own stored flag, independent of IsLocator and IsClamp; the getters
    /// and setters here do not keep the four flags consistent with each other.
    /// </summary>
    public bool IsGun
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsLocator
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsClamp
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsLocatorAndClamp
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }


    /// <summary>
    /// Two pin-type flags, each read and saved on its own; nothing in this class links them.
    /// </summary>
    public bool IsCirclePin
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsPrismPin
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }

    /// <summary>
    /// Block mode flags; as with the others, the class does not make them exclusive.
    /// </summary>
    public bool IsStaticBlock
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsRotateBlock
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsShiftBlock
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    public bool IsXYZOnly
    {
        get => App.GetProperty<bool>();
        set => App.SaveProperty(value);
    }
    /// <summary>
    /// SpotBallRadius is stored as float, unlike the double used by the other numeric options, so
    /// precision is lower.
    /// </summary>
    public float SpotBallRadius
    {
        get => App.GetProperty<float>();
        set => App.SaveProperty(value);
    }
    /// <summary>
    /// Set by SelectWeldGunExcelFileCommand through SelectFile, which then raises the change for
    /// this name.
    /// </summary>
    public string WeldGunExcelFilePath
    {
        get => App.GetProperty<string>();
        set => App.SaveProperty(value);
    }
    public string SpotBallExcelFilePath
    {
        get => App.GetProperty<string>();
        set => App.SaveProperty(value);
    }
    /// <summary>
    /// Set by SelectWeldGunModelFileCommand, and read when OpenWeldGunModelFileCommand runs and
    /// passes it to CATIA's Documents.Open.
    /// </summary>
    public string WeldGunModelFilePath
    {
        get => App.GetProperty<string>();
        set => App.SaveProperty(value);
    }
}
