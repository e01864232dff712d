/*
 * Drives the main window: commands for connecting to CATIA and for navigation, plus the bound
 * status line, operate-tip island, authorization badge and care-tip menu. The constructor sets
 * defaults, hooks the global enable and disable events and a string pub-sub event, and starts two
 * unawaited background tasks for the CATIA check and authorization. It then queues navigation to
 * the about view, builds the menu, resolves configuration and starts care tips. Services come from
 * AppContainer's service provider, which must exist before most steps. StatuContent is shared by
 * connection results and care tips, which save and restore the earlier text.
 */
using CatiaAider.Main.Views;
using CatiaAider.Shared;
using CatiaAider.UserControls;
using CatiaInterop.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Xaml;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.CareTips;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.ProgramConfig;
using System.Windows.Xaml.Service;


namespace CatiaAider.Main.ViewModels;

public partial class MainViewModel : MyBindableBase
{
    public DelegateCommand ShowLogCommand { get; set; }

    public DelegateCommand GetActiveCatiaCommand { get; set; }

    public DelegateCommand GetActiveCatiaRotPidCommand { get; set; }
    public DelegateCommand ConnectCatiaCommand { get; set; }

    /// <summary>
    /// The parameter is the clicked MenuBar. Its NameSpace is the view name requested in the
    /// content region.
    /// </summary>
    public DelegateCommand<MenuBar> NavigateCommand { get; private set; }

    private readonly IEventAggregator _eventAggregator;

    private readonly IAppConfig _appConfig;

    private ICareTipService? _careTipService;

    /// <summary>
    /// Set true at construction and again after each successful CATIA connection.
    /// </summary>
    private bool _isTopMost;


    public bool IsTopMost
    {
        get => _isTopMost;
        set
        {
            _isTopMost = value;
            RaisePropertyChanged();
        }
    }

    private ObservableCollection<string> _catiaTitiles;

    public ObservableCollection<string> CATIATitiles
    {
        get => _catiaTitiles;
        set
        {
            _catiaTitiles = value;

            RaisePropertyChanged();
        }
    }

    private string _selectedCatiaTitile;

    public string SelectedCATIATitile
    {
        get => _selectedCatiaTitile;
        set
        {
            _selectedCatiaTitile = value;
            RaisePropertyChanged();
        }
    }


    private string _operateTipVisible;

    /// <summary>
    /// Holds a Visibility name as text, either "Visible" or "Collapsed", for the binding to
    /// convert.
    /// </summary>
    public string OperateTipVisible
    {
        get => _operateTipVisible;
        set { _operateTipVisible = value; RaisePropertyChanged(); }
    }


    private string _operateTip;

    public string OperateTip
    {
        get => _operateTip;
        set { _operateTip = value; RaisePropertyChanged(); }
    }

    private string _authorizeText;

    public string AuthorizeText
    {
        get => _authorizeText;
        set { _authorizeText = value; RaisePropertyChanged(); }
    }

    private string _authorizeColor;

    public string AuthorizeColor
    {
        get => _authorizeColor;
        set { _authorizeColor = value; RaisePropertyChanged(); }
    }

    private string _statuContent;

    public string StatuContent
    {
        get => _statuContent;
        set { _statuContent = value; RaisePropertyChanged(); }
    }

    private bool _careTipActive;

    /// <summary>
    /// True from TipTriggered until TipEnded.
    /// </summary>
    public bool CareTipActive
    {
        get => _careTipActive;
        set { _careTipActive = value; RaisePropertyChanged(); }
    }

    /// <summary>
    /// The single source for the three check properties; each getter compares it with one mode, so
    /// at most one reads true.
    /// </summary>
    private CareTipMode _careTipMode;

    public bool CareTipNormalChecked
    {
        get => _careTipMode == CareTipMode.Normal;
        // True switches the mode. False only means the user unchecked the current item, so the
        // change is raised again and the binding reads true back. Example: the mode is Normal and
        // the user unchecks Normal; value is false and the mode is Normal, so RaisePropertyChanged
        // runs and the item shows checked again.
        set
        {
            if (value)
            {
                SetCareTipModeFromMenu(CareTipMode.Normal);
                return;
            }
            if (_careTipMode == CareTipMode.Normal)
            {
                RaisePropertyChanged();
            }
        }
    }

    public bool CareTipReducedChecked
    {
        get => _careTipMode == CareTipMode.Reduced;
        set
        {
            if (value)
            {
                SetCareTipModeFromMenu(CareTipMode.Reduced);
                return;
            }
            if (_careTipMode == CareTipMode.Reduced)
            {
                RaisePropertyChanged();
            }
        }
    }

    public bool CareTipOffChecked
    {
        get => _careTipMode == CareTipMode.Off;
        set
        {
            if (value)
            {
                SetCareTipModeFromMenu(CareTipMode.Off);
                return;
            }
            if (_careTipMode == CareTipMode.Off)
            {
                RaisePropertyChanged();
            }
        }
    }

    private ObservableCollection<MenuBar> _menuBars;

    public ObservableCollection<MenuBar> MenuBars
    {
        get => _menuBars;
        set { _menuBars = value; RaisePropertyChanged(); }
    }

    private bool _menuGridOpen;

    public bool MenuGridOpen
    {
        get => _menuGridOpen;
        set { _menuGridOpen = value; RaisePropertyChanged(); }
    }


    private readonly IRegionManager _regionManager;

    public MainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) : base(eventAggregator)
    {
        // Both fields are set before the background work and care-tip handlers can read them.
        _catiaStatuContent = "";
        _careTipFallbackStatus = "";

        _regionManager = regionManager;
        _eventAggregator = eventAggregator;
        base.IsViewEnabled = true;

        IsTopMost = true;

        OperateTipVisible = "Collapsed";

        MenuGridOpen = false;

        // These are static events, so whatever raises them toggles this instance's IsViewEnabled.
        // Enabling also hides the operate tip.
        MyBindableBase.ViewDisEnableEvent += (object? s, MyEventArgs e) =>
        {
            base.IsViewEnabled = false;
        };

        MyBindableBase.ViewEnableEvent += (object? s, MyEventArgs e) =>
        {
            base.IsViewEnabled = true;
            OperateTipVisible = "Collapsed";
        };


        // Runs before the commands exist. Both tasks run on the thread pool and write StatuContent
        // from there.
        ProgramStartInit();

        SubscribeEvents();

        // ContextIdle priority delays the navigation until the dispatcher has finished its
        // higher-priority pending work, such as loading the window.
        Application.Current?.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, () => _regionManager.RequestNavigate(RegionNames.ContentRegion, nameof(CatiaAider.Main.Views.AboutView)));


        GetActiveCatiaCommand = new DelegateCommand(GetActiveCatiaAction);
        GetActiveCatiaRotPidCommand = new DelegateCommand(GetActiveCatiaRotPidAction);

        ConnectCatiaCommand = new DelegateCommand(ConnectCatiaAction);

        NavigateCommand = new DelegateCommand<MenuBar>(Navigate);


        ShowLogCommand = new DelegateCommand(ShowLogView);
        // The message box can ask for the log window through the same method the command uses.
        UserControls.Views.MessageBoxEvents.ShowLogRequested += ShowLogView;

        LoadDynamicResource();

        MenuBarsInit();

        // Resolved after LoadDynamicResource has waited for the service provider.
        _appConfig = AppContainer.Instance!.SP!.GetRequiredService<IAppConfig>();

        RefreshCareTipItems();
    }

    private void LoadDynamicResource()
    {
        // Polls every 100 ms and blocks the calling thread until the service provider exists.
        while (AppContainer.Instance.SP == null)
        {
            System.Threading.Thread.Sleep(100);
        }

        //清除动态资源
        if (StVar.IsCnUI)
        {
            // The Chinese UI drops the JetBrainsMono dictionaries and any other UI drops the
            // MiSans ones. ToList copies the matches first, so removing them does not change the
            // collection while it is being enumerated.
            foreach (var dict in Application.Current.Resources.MergedDictionaries.Where(x => x.Source?.OriginalString.Contains("JetBrainsMono") ?? false).ToList())
            {
                Application.Current.Resources.MergedDictionaries.Remove(dict);
            }
        }
        else
        {
            foreach (var dict in Application.Current.Resources.MergedDictionaries.Where(x => x.Source?.OriginalString.Contains("MiSans") ?? false).ToList())
            {
                Application.Current.Resources.MergedDictionaries.Remove(dict);
            }
        }

        LoadResultSaveDir();
    }

    private void ShowLogView()
    {
        // Invoke moves the work to the UI thread, because the message box event may fire
        // elsewhere. Each call opens a new LogView window.
        Application.Current.Dispatcher.Invoke(() => new LogView().Show());
    }

    private void SubscribeEvents()
    {
        // Every string message arrives here, and the handler tells them apart by the markers they
        // contain.
        base.EventAggregator.GetEvent<PubSubEvent<string>>().Subscribe(EventAggregator_GetEvent);
    }

    private void ProgramStartInit()
    {
        // Neither task is awaited. They run at the same time, and each one handles its own
        // exceptions.
        Task.Run(PerformStartupWork);
        Task.Run(StartUpFuncAsync);
    }

    private void Navigate(MenuBar menu)
    {
        // A null menu or a blank NameSpace is ignored.
        if (menu == null || string.IsNullOrWhiteSpace(menu.NameSpace))
        {
            return;
        }

        _regionManager.Regions[RegionNames.ContentRegion].RequestNavigate(menu.NameSpace);
    }

    private void MenuBarsInit()
    {
        // s picks between two titles for three entries whose module differs by UI language.
        bool s = StVar.IsCnUI;

        // The list order is the menu order. NameSpace is passed to RequestNavigate as the view
        // name.
        MenuBars = new ObservableCollection<MenuBar>
        {
            new MenuBar {Icon = "\ue87b", Title = StVar.HomeModuleName, NameSpace ="HomeView"},
            new MenuBar {Icon = "\ue630", Title =  StVar.AddProductModuleName, NameSpace ="AddProductView"},
            new MenuBar {Icon = "\ue62e", Title = StVar.CreateHolesModuleName, NameSpace = "CreateHolesModuleView"},
            new MenuBar {IconGeometry = "\ue764", Title = StVar.SectionSketchModuleName, NameSpace ="BoltInsertArrangeView"},
            new MenuBar {Icon = "\ue62e", Title = StVar.BoltInsertModuleName, NameSpace = "BoltInsertModuleView"}, 
            new MenuBar {Icon = "\ue63d", Title = StVar.HoleCheckModuleName, NameSpace ="HoleCheckModuleView"},
            new MenuBar {Icon = "\ue62a", Title = StVar.RePartNumberModuleName, NameSpace = "RePartNumberModuleView"},
            new MenuBar {Icon = "\ue616", Title = StVar.TextSketchModuleName, NameSpace ="TextSketchView"},
            new MenuBar {Icon = "\ue655", Title = StVar.SetColorModuleName, NameSpace = "SetColorView"},
            new MenuBar {Icon = "\ue64d", Title = StVar.ToExcelModuleName, NameSpace = "ToExcelModuleView"},
            new MenuBar {Icon = "\ue730", Title = StVar.DrawingModuleName, NameSpace = "DrawingView"},
            new MenuBar {Icon = "\ue621", Title = s ? StVar.CatiaCollisionGroupName : StVar.EasyCatiaModulesName, NameSpace = "CatiaColliderView"},
            new MenuBar {Icon = "\ue746", Title = StVar.ModelingHelpModuleName, NameSpace =  "ModelingHelpView"},
            new MenuBar {Icon = "\ue712", Title = StVar.VolumFoamateModuleName, NameSpace = "VolumFormateView"},
            new MenuBar {Icon = "\ue69a", Title = StVar.PrdOpModuleName, NameSpace = "ProductOperateView"},
             new MenuBar {Icon = "\ue62f", Title = s ? StVar.MultMdlModuleName : StVar.FlatPartByAngleModuleName, NameSpace = "MultModelConversionView"},
            new MenuBar {Icon = "\ue6bb", Title = s ? StVar.ConfigSelectModuleName : StVar.ExportServerFatPartsName, NameSpace = "CatiaSelectionConfigView"},
            new MenuBar {Icon = "\ue61c", Title = StVar.AboutModuleName, NameSpace = "AboutView"},
            
        };
    }

    private void LoadResultSaveDir()
    {
        // Creates this per-user subkey when it is missing and closes it when it already exists.
        // Access errors are swallowed so construction goes on.
        const string subKey = @"SOFTWARE\PPPrm71JorJZe1ZZLorbrjJA1HWML6I";

        try
        {
            RegistryKey? key = Registry.CurrentUser.OpenSubKey(subKey);

            if (key == null)
            {
                Registry.CurrentUser.CreateSubKey(subKey);
            }
            else
            {
                key.Close();
            }
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch (System.Security.SecurityException)
        {
        }
    }

    /// <summary>
    /// Does nothing in this class.
    /// </summary>
    public override void FinalAction()
    {

    }

    /// <summary>
    /// CATIA状态
    /// </summary>
    private string _catiaStatuContent;
    /// <summary>
    /// 关怀提示
    /// </summary>
    private string _careTipFallbackStatus;
    /// <summary>
    /// 动态岛提示
    /// </summary>
    private void EventAggregator_GetEvent(string str)
    {
        // The show marker is checked first, so a message holding both markers shows the tip. The
        // tip is the message with the marker removed; for example, marker plus "Select a face"
        // gives "Select a face". Strings with neither marker are ignored.
        if (str.Contains(CatiaMessage.ShowOperateTip))
        {
            OperateTipVisible = "Visible";
            OperateTip = str.Replace(CatiaMessage.ShowOperateTip, "");
            OperateTipIslandHost.Show(OperateTip);
            return;
        }
        else if (str.Contains(CatiaMessage.HideOperateTip))
        {
            OperateTipIslandHost.Close();
            OperateTipVisible = "Collapsed";
            OperateTip = "";
        }
    }

    private void OnCareTipsTriggered(CareTip tip)
    {
        // The current status is saved before it is overwritten, so OnCareTipsEnded can put it
        // back.
        _catiaStatuContent = StatuContent;
        _careTipFallbackStatus = StVar.IsCnUI ? tip.Zh : tip.En;
        CareTipActive = true;
        StatuContent = _careTipFallbackStatus;
    }

    private void OnCareTipsEnded()
    {
        CareTipActive = false;
        // The saved status comes back only if the tip text is still shown. A connection result
        // written during the tip stays in place.
        if (StatuContent == _careTipFallbackStatus)
        {
            StatuContent = _catiaStatuContent;
        }
        _careTipFallbackStatus = "";
    }


    /// <summary>
    /// 程序启动一些初始化操作
    /// </summary>
    private void PerformStartupWork()
    {
        try
        {
            // Runs on a thread-pool thread, so StatuContent changes arrive from the background.
            StatuContent = StVar.IsCnUI ? "初始化..." : "Initializing...";
            // The message depends on whether App is non-null. A failure to resolve the service or
            // to reach CATIA falls to the catch block.
            ICatia catiaIns = AppContainer.Instance!.SP!.GetRequiredService<ICatia>();
            //判断catia连接情况
            StatuContent = catiaIns.App is not null ? StVar.IsCnUI ? "已连接到CATIA!" : "Connect to CATIA!" : StVar.IsCnUI ? "未连接CATIA!" : "CATIA could not be openned!";
        }
        catch (Exception ex)
        {
            // The failure is shown and logged, and an error from the logger itself is swallowed.
            StatuContent = StVar.IsCnUI ? "catia连接，请先打开catia" : "CATIA could not be openned!";
            try
            {
                AppContainer.Instance!.SP!.GetRequiredService<ILogService>().Error(ex, "程序启动连接Catia");
            }
            catch { }
        }
    }


    /// <summary>
    /// 程序启动时，启动一个动态岛，显示授权结果
    /// </summary>
    private async Task StartUpFuncAsync()
    {
        try
        {
            var authorize = AppContainer.Instance!.SP!.GetRequiredService<IAuthorize>();
            // Subscribing before the check lets later type changes refresh the badge; the direct
            // call after the await covers the first result.
            authorize.AuthorizeTypeChanged += RefreshAuthorizeBadge;

            // The island shows the verifying text while the device check is awaited.
            DynamicIslandHost.BeginVerify(AuthorizeTextHelper.GetVerifyingText());

            await authorize.GetDeviceAuthorizeAsync();

            RefreshAuthorizeBadge(null, EventArgs.Empty);

            // The three tuple items are passed to the island result in order.
            var result = AuthorizeTextHelper.GetIslandResultTexts(authorize);
            DynamicIslandHost.ShowResult(result.Item1, result.Item2, result.Item3);
        }
        catch (Exception ex)
        {
            // On any failure the island collapses and a dialog shows the message, with the inner
            // exception's message added when there is one.
            DynamicIslandHost.Collapse();
            if (ex.InnerException != null)
            {
                MessageDialog.MsgShow("提示", $"{ex.Message}，请重新打开后重试 ！=>{ex.InnerException.Message}", $"{ex.Message} =>{ex.InnerException.Message}", ex.StackTrace ?? "");
            }
            else
            {
                MessageDialog.MsgShow("提示", $"{ex.Message}，请重新打开后重试 ！", $"{ex.Message}", ex.StackTrace ?? "");
            }
        }
    }

    /// <summary>
    /// As an async void command handler it has no task to carry exceptions, so all of them are
    /// caught and logged here.
    /// </summary>
    private async void GetActiveCatiaAction()
    {
        try
        {
            ICatia catiaIns = AppContainer.Instance!.SP!.GetRequiredService<ICatia>();

            // Success text names the Hwnd route, while the sibling command uses the ROT route.
            bool isSuccess = await catiaIns.GetActiveApp(false);

            StatuContent = isSuccess ? StVar.IsCnUI ? "获取活动进程成功ByHwnd" : "GetActiveCatia Success By Hwnd" : StVar.IsCnUI ? "获取活动进程失败！" : "GetActiveCatia Failed!";

            if (isSuccess)
            {
                IsTopMost = true;
            }
        }
        catch (Exception ex)
        {
            AppContainer.Instance!.SP!.GetRequiredService<ILogService>().Error(ex, "方法> 【GetActiveCatiaAction】==> ");
        }
    }

    private async void GetActiveCatiaRotPidAction()
    {
        try
        {
            ICatia catiaIns = AppContainer.Instance!.SP!.GetRequiredService<ICatia>();

            // Same flow as GetActiveCatiaAction, but through the ROT-based lookup.
            bool isSuccess = await catiaIns.GetActiveAppRotPid(false);

            StatuContent = isSuccess ? StVar.IsCnUI ? "获取活动进程成功ByROT" : "GetActiveCatia Success By ROT" : StVar.IsCnUI ? "获取活动进程失败" : "GetActiveCatia Failed!";

            if (isSuccess)
            {
                IsTopMost = true;
            }
        }
        catch (Exception ex)
        {
            AppContainer.Instance!.SP!.GetRequiredService<ILogService>().Error(ex, "方法【GetActiveCatiaRotPidAction】==> ");
        }
    }
    private void ConnectCatiaAction()
    {
        // A synchronous call on the command's thread. On success the window is kept topmost.
        bool isSuccess = AppContainer.Instance!.SP!.GetRequiredService<ICatia>().GetApp();
        string successInfo = StVar.IsCnUI ? "连接成功!" : "Connected Success";
        string filaInfo = StVar.IsCnUI ? "连接失败!" : "Connected Failed!";

        StatuContent = isSuccess ? successInfo : filaInfo;

        if (isSuccess)
        {
            IsTopMost = true;
        }
    }
}
