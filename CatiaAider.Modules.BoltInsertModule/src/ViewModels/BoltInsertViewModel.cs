/*
 * Holds the bolt and shim insertion options bound by the view, their commands, and the actions
 * that run insertion and manage the CAA component. STDInsertAction takes the first selected
 * product and runs a BoltInsertPersistentCore through backwardProcesseController. It then checks
 * that a user nut and washer library is registered, adjusts the nut library settings, and feeds
 * the core's options into a BoltInsertAndShim run, optionally followed by a CSV export. The CAA
 * actions use the first entry of CaaAvailableVersions as a folder name, and deploy and uninstall
 * share the container name kept in configuration under CAA:ContainerName. Only the three
 * sub-progress properties go through GetProperty and SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml;
using CatiaAider.Modules.BoltInsertModule.Service;
using CatiaAider.Shared.Caa;
using CatiaAider.Shared.Helpers;
using CatiaInterop.Shared.Helpers;
using CatiaInterop.Shared.Connection;
using INFITF;
using MECMOD;
using Microsoft.Extensions.DependencyInjection;
using Prism.Commands;
using ProductStructureTypeLib;
namespace CatiaAider.Modules.BoltInsertModule.ViewModels;

/// <summary>
/// 螺栓快速安装ViewModel
/// </summary>
public partial class BoltInsertViewModel : MyBindableBase
{
    public DelegateCommand SelectTheSaveAsFolderOfUserShimCommand { get; set; }

    public DelegateCommand SelectTheSaveAsFolderOfUserBoltCommand { get; set; }

    /// <summary>
    /// Typed for a string argument, matching STDInsertAction, where a non-blank value adds a CSV
    /// export at the end.
    /// </summary>
    public DelegateCommand<string> STDInsertCommand { get; private set; }

    public DelegateCommand TestCaaGetHoleInfoCommand { get; private set; }

    public DelegateCommand DeployCaaCommand { get; private set; }

    public DelegateCommand UninstallCaaCommand { get; private set; }

    public DelegateCommand TestCaaDllCommand { get; private set; }

    public DelegateCommand SelectAuthorBoltLibraryCommand { get; private set; }

    public DelegateCommand SelectAuthorShimLibraryCommand { get; private set; }

    public DelegateCommand SelectUserShimLibraryCommand { get; private set; }

    public DelegateCommand SelectUserBoltLibraryCommand { get; private set; }

    public DelegateCommand SelectUserNutLibraryCommand { get; private set; }

    public DelegateCommand SelectAuthorNutLibraryCommand { get; private set; }

    public DelegateCommand SelectUserNewBoltLibraryCommand { get; private set; }

    public DelegateCommand SelectAuthorNewBoltLibraryCommand { get; private set; }

    public Prism.Events.SubscriptionToken Subscription { get; set; }

    /// <summary>
    /// Created at construction, so it can be written without a null check. STDInsertAction hands it
    /// to the persistent core.
    /// </summary>
    public BoltInsertSettingViewModel Settings { get; set; } = new();

    public bool IsContinued
    {
        get; set;
    } = true;

    public bool IsThreadHolePlus5mm
    {
        get; set;
    } = true;

    public bool IsUserBoltSaveAsOtherFolder
    {
        get; set;
    } = true;

    public bool IsUserShimSaveAsOtherFolder
    {
        get; set;
    } = true;

    public string TheBoltSavePath
    {
        get; set;
    }

    public string TheShimSavePath
    {
        get; set;
    }

    public bool WaistHoleAnimate
    {
        get; set;
    } = true;

    public string ShimHoleDistance
    {
        get; set;
    }

    public string ForcePinHoleDiameters
    {
        get; set;
    }

    /// <summary>
    /// Defaults to 1.6. ReadBoltInformation copies it into both the pair thread depth and
    /// ThreadHoleDepth of Settings.
    /// </summary>
    public double ThePairThreadDepthInSelectHoleAndPlane
    {
        get; set;
    } = 1.6d;

    public bool IsInsertBoltToRootNode
    {
        get; set;
    } = true;

    public string BoltInsertNodeSuffix
    {
        get; set;
    }

    public bool IsInsertShimToRootNode
    {
        get; set;
    } = true;

    public string ShimInsertNodeSuffix
    {
        get; set;
    }

    public bool IsSelectTwoCylinderFaceBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectCylinderAndPlaneFaceBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectTwoPlaneFaceForBoltBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectTwoPlaneFaceForShimBtnAnimate
    {
        get; set;
    } = true;

    public bool IsCheckHoleWithoutParameterModelBtnAnimate
    {
        get; set;
    } = true;

    public bool IsCheckHoleWithParameterModelBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectMultyPartBtnAnimate
    {
        get; set;
    } = true;

    public bool IsWithoutParameterModelBtnAnimate
    {
        get; set;
    } = true;

    public bool IsWithParameterModelBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectCylinderAndPlaneFaceForNutWasherBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectTwoPlaneFaceForNutWasherBatchBtnAnimate
    {
        get; set;
    } = true;

    public bool IsSelectBoltThreadAndPlaneFaceForNutWasherBtnAnimate
    {
        get; set;
    } = true;

    public bool IsInsertNut
    {
        get; set;
    } = true;

    public bool IsInsertSpringWasher
    {
        get; set;
    } = true;

    public bool IsInsertFlatWasher
    {
        get; set;
    } = true;

    public bool IsReverseStudNutMounting
    {
        get; set;
    } = true;

    /// <summary>
    /// Deploy and the DLL test read the first entry with First, which throws on an empty
    /// collection, so at least one version must be listed before they run. ReadBoltInformation uses
    /// FirstOrDefault instead.
    /// </summary>
    public ObservableCollection<string> CaaAvailableVersions
    {
        get; set;
    } = new ObservableCollection<string>();

    public string SelectedCaaVersion
    {
        get; set;
    }

    [System.Windows.Xaml.Mvvm.ValidatesOnDataErrors.NotEmptyRule(null)]
    public string NutWasherLibraryFilePath
    {
        get; set;
    }

    /// <summary>
    /// Defaults to 2.5 and is copied unchanged into Settings.
    /// </summary>
    public double MiniDistanceOfHoleAndThreadHole
    {
        get; set;
    } = 2.5d;

    public bool IsUserSelectCounterbored
    {
        get; set;
    } = true;

    public List<float> DistanceOfShimHoleList
    {
        get; set;
    }

    public double ShimWidthByUserInput
    {
        get; set;
    }

    [System.Windows.Xaml.Mvvm.ValidatesOnDataErrors.NotEmptyRule(null)]
    public string UserShimLibraryFilePath
    {
        get; set;
    }

    [System.Windows.Xaml.Mvvm.ValidatesOnDataErrors.NotEmptyRule(null)]
    public string UserBoltLibraryFilePath
    {
        get; set;
    }

    [System.Windows.Xaml.Mvvm.ValidatesOnDataErrors.NotEmptyRule(null)]
    public string UserNewBoltLibraryFilePath
    {
        get; set;
    }

    public bool IsUseNewBoltLib
    {
        get; set;
    } = true;

    /// <summary>
    /// Read-only and derived, so it flips whenever IsUseNewBoltLib is set. It selects the author
    /// bolt library over the user's new one.
    /// </summary>
    public bool IsUseClassicBoltLib
    {
        get
        {
            return !this.IsUseNewBoltLib;
        }
    }

    public bool IsInsertUserBolt
    {
        get; set;
    } = true;

    public bool IsInsertUserBoltHead
    {
        get; set;
    } = true;

    public bool IsInsertPin
    {
        get; set;
    } = true;

    public bool IsInsertUserShim
    {
        get; set;
    } = true;

    public bool IsCounterboredSocketWithoutWahser
    {
        get; set;
    } = true;

    public bool IsInsertShim
    {
        get; set;
    } = true;

    public bool IsOnlyInsertShim
    {
        get; set;
    } = true;

    public bool IsCopyShimChildrenToTarget
    {
        get; set;
    } = true;

    public bool IsIgnoreHiddenOnFaceSearch
    {
        get; set;
    } = true;

    public string SubProgressBarTitle
    {
        get => GetProperty<string>(); set => SetProperty(value);
    }

    public int SubProgressBarMax
    {
        get => GetProperty<int>(); set => SetProperty(value);
    }

    public int SubProgressBarValue
    {
        get => GetProperty<int>(); set => SetProperty(value);
    }

    public bool IsSocketFirst
    {
        get; set;
    } = true;

    #region 方法
    /// <summary>
    /// 最简STD安装操作
    /// </summary>
    /// <param name="parameter"></param>
    public void STDInsertAction(string parameter)
    {
        // Without a selected product nothing runs: there is no progress reset, no timing and no
        // library check.
        var product = Selection.First<Product>();
        if (product is null)
        {
            return;
        }

        SubProgressBarValue = 0;
        Stopwatch sw = Stopwatch.StartNew();
        BoltInsertPersistentCore boltInsertPersistentCore = new BoltInsertPersistentCore();
        // The core first goes through the controller with this view model as argument, and a false
        // result stops the whole insert.
        if (!this.backwardProcesseController.Run(boltInsertPersistentCore, null, this))
        {
            return;
        }

        string value;
        // A missing user nut and washer library aborts the insert before the core runs with
        // Settings.
        if (!this.TryGetUserNutWasherLibraryPath(out value))
        {
            this._logger.Warn("尚未选择用户螺母与垫圈参数化模型库，请选中用户中转参数化模型库，修改名称为“螺母-通用标准件”，以待使用！");
            return;
        }

        // Here the flag is recomputed from the looked-up path, whereas ReadBoltInformation
        // compares against UserNutLibraryFilePath.
        this.Settings.IsUseNewNutWasherLib = (this.Settings.FlatWasherLibraryFilePath == value);
        // string.Concat treats the null element as empty, so "-New" is appended only when the flag
        // above is set. This must be rebuilt after the flag changes and before the core runs with
        // Settings; a library file picked on the settings page is kept.
        this.Settings.AuthorNutWasherLibraryFilePath = File.Exists(this.Settings.AuthorNutWasherLibraryFilePath) ? this.Settings.AuthorNutWasherLibraryFilePath : string.Concat(new string[]
        {
            CaaDebugger.global_7[5],
            "CatiaProxy.Catia.NEXT.L",
            "ibrary.ShowFeatu",
            "re",
            "L",
            "ib",
            "rary",
            (!this.Settings.IsUseNewNutWasherLib) ? null : "-New"
        });

        // This is the second run of the same core, now with Settings, and its options are used
        // below only if it succeeds.
        if (!boltInsertPersistentCore.Run(this.Settings, null))
        {
            return;
        }

        var method = new BoltInsertAndShim();
        // The insertion takes its options from the core and from the core's hole-check option, so
        // both must be loaded before the controller runs it.
        method.LoadOperationOption(boltInsertPersistentCore);
        method.LoadOperationOption(boltInsertPersistentCore.CheckSelectParameterAndHoleOperationOption);
        if (!backwardProcesseController.Run(method, null, this))
        {
            return;
        }

        // The export runs only for a non-blank command argument, and its result does not stop the
        // timing log below.
        if (string.IsNullOrWhiteSpace(parameter) == false)
        {
            backwardProcesseController.Run(new CsvStdAndHoleExporter(), null, string.Empty);
        }

        sw.Stop();
        _logger.Info($"{Environment.NewLine}---------------{Environment.NewLine}共花费时间{sw.ElapsedMilliseconds}ms。", true);
    }

    /// <summary>
    /// 读取CAA组件相关的各项面信息，仅用于测试。
    /// </summary>
    public void TestCaaGetHoleInfoAction()
    {
        var selMgr = Selection;
        // The user's faces are read before the search replaces the selection with the CAA faces.
        var faceArray = selMgr.Elements1.OfType<Face>().ToList();
        selMgr.Search("CATAsmSurfaceSel");
        var caaElements = selMgr.Elements1.OfType<Face>().ToList();
        // A face whose reference name resolves through GetItem is reported as coming from an
        // external document. When this cast gives null, that check is skipped for every face.
        var xreflinesState = Document.AnyObject as AnyObject;
        foreach (var face in faceArray)
        {
            var isApplicationFace = false;
            if (face is null)
            {
                continue;
            }

            Reference refFace;
            try
            {
                // A face whose reference cannot be created, or whose comparison throws, is skipped
                // without a log entry.
                refFace = Document.CreateReferenceFromObject(face);
                // A face equal to any face returned by the search is marked as found by the CAA
                // selection. Both warnings can be logged for the same face.
                if (caaElements.Any(m => m.Equals(face) is true) is true)
                {
                    isApplicationFace = true;
                }
            }
            catch (Exception)
            {
                continue;
            }
            var xrefReference = xreflinesState?.GetItem(refFace.Name);
            if (xrefReference is not null)
            {
                _logger.Warn($"{refFace.Name}的面来自外部文档中！");
            }
            if (isApplicationFace is true)
            {
                _logger.Warn($"{refFace.Name}的面由星河CAA设计选择得来。");
            }

        }
    }

    public void DeployCaaAction()
    {
        var assemblyInjector = AppContainer.Instance.SP.GetService(typeof(ICaaAssemblyInjector)) as ICaaAssemblyInjector;
        // The source DLL is in a subfolder of the startup folder named after the first listed CAA
        // version. The target is a subfolder with the same name under AdditionalAssemblies in the
        // CATIA root.
        var assembly = $@"{System.Windows.Forms.Application.StartupPath}\{CaaAvailableVersions.First()}\CaaCommand.dll";
        var assemblyFullPath = System.IO.Path.Combine(Catia.RootFolder, "AdditionalAssemblies", @"CaaCommand.CAA");
        if (System.IO.Directory.Exists(assemblyFullPath) is false)
        {
            System.IO.Directory.CreateDirectory(assemblyFullPath);
        }
        var result = 0;
        try
        {
            (result, var containerName) = assemblyInjector.Deploy(
                        $@"{assemblyFullPath}\{CaaAvailableVersions.First()}",
                        assembly);
            // The container name returned by Deploy is stored in configuration, and uninstall and
            // the binding below read it back from there.
            ConfigHelper.SetValue("CAA:ContainerName", containerName);
        }
        catch (Exception)
        {
            // Any exception from deployment logs an error and returns, so the binding step is not
            // attempted.
            _logger.Error("Process.Start()方法注入CAA容器时发生异常！");
            return;
        }

        //将指定容器与指定变量绑定
        var configurator = AppContainer.Instance.SP.GetService(typeof(ICatiaConfigurator)) as ICatiaConfigurator;
        // Only a true result is logged, and a false one passes silently.
        var configResult = configurator.BindCaaDevFunctionWithEnvVariable(ConfigHelper.GetValue("CAA:ContainerName"));
        if (configResult is true)
        {
            _logger.Info(@"容器与文档文件夹注册注入成功！");
        }
    }

    public void UninstallCaaAction()
    {
        var assemblyInjector = AppContainer.Instance.SP.GetService(typeof(ICaaAssemblyInjector)) as ICaaAssemblyInjector;
        // Removes whatever container name configuration holds, so it depends on an earlier deploy
        // having stored one.
        assemblyInjector.Remove(ConfigHelper.GetValue("CAA:ContainerName"));
    }

    public void TestCaaDllAction()
    {
        var now = DateTimeOffset.UtcNow;
        // The assembly is loaded on each call from the same versioned folder that deploy copies
        // from.
        var caaAssembly = Assembly.LoadFrom(
            $@"{System.Windows.Forms.Application.StartupPath}\{CaaAvailableVersions.First()}" + @"\CaaCommand.dll");
        var allApplications = Application.Documents.OfType<Document>();
        foreach (var application in allApplications)
        {
            Debug.WriteLine(application.Name);
            // The type is the text after the last dot of the document name; for example,
            // Bracket.CATPart gives CATPart.
            var type = application.Name.Split('.').Last();
            // A document that is not a part, product or drawing is skipped, and the loop goes on
            // with the remaining documents.
            dynamic caa = type switch
            {
                "CATPart" => new CaaPartInfo(Application),
                "CATProduct" => new CaaProductInfo(Application),
                "CATDrawing" => new CaaDrawingInfo(Application),
                _ => null
            };
            if (caa is null)
            {
                continue;
            }
            try
            {
                // The CAA class is created by name through reflection and driven with dynamic
                // calls in a fixed order: set the document, build the tree, update the database,
                // then read Design.
                dynamic caaInfo = caaAssembly.CreateInstance("CatiaAider.CaaService.CaaClass");
                caaInfo.SetDoc(application.Name);
                caaInfo.CreateTree();
                caaInfo.UpdateDatabase();
                Debug.WriteLine($@"设计信息字段：{caaInfo.Design}");
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM failures are caught per document, after which the loop moves on. Any
                // other exception ends the whole test.
                _logger.Error($"{application.Name} CAA数据库信息获取失败，错误原因：{ex.Message}");
                continue;
            }
        }
        var end = DateTimeOffset.UtcNow;
        // The elapsed time comes from two UTC readings and is written to debug output in
        // milliseconds.
        var duration = end - now;
        Debug.WriteLine(@"if has a value is {0}", duration.TotalMilliseconds);
    }
    #endregion
}
