/*
 * View model for an about and licensing screen that handles account registration, phone
 * verification codes, login, fetching the licensed modules from a remote service and applying an
 * authorization code. Services are resolved from App.Container at each use rather than injected,
 * and several flows read the scheduler JSON config file next to the executable for stored login
 * data. Network work runs on Task.Run, and results reach other open windows by scanning
 * Application.Current.Windows for AccountDisView or AboutDisView content on the dispatcher. Each
 * button-animation flag is set before its background work starts and cleared again on the UI
 * thread through Execute.OnUiThread.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Windows;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Service;
using CatiaAider.UserControls;
using CatiaAider.Extensions.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualBasic;
using Prism.Commands;
using Prism.Services.Dialogs;
using CatiaAider.Domain.AboutModule.Dtos;
using CatiaAider.Modules.AboutModule.Models;
using CatiaAider.Modules.AboutModule.ViewModels.Dis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CatiaAider.Extensions.Ioc;
using CatiaAider.FluentAPI;
using CatiaAider.Modules.Infrastructure.Schedule.Const;
using CatiaAider.Modules.Infrastructure.Schedule.Dto;
using Newtonsoft.Json;
using File = System.IO.File;
using Process = System.Diagnostics.Process;
using CatiaAider.Modules.Infrastructure.Schedule;
using CatiaAider.Modules.Infrastructure.Schedule.Contracts;
using System.Text.RegularExpressions;

namespace CatiaAider.Modules.AboutModule.ViewModels
{
    /// <summary>
    /// Holds the bindable state for the about view: registration fields, login fields, online
    /// status, and two module collections that RefreshAuthorize and Authorize replace as whole new
    /// instances.
    /// </summary>
    public class AboutViewModel : MyBindableBase
    {
        /// <summary>
        /// All setup, including a possible background refresh, happens during construction, so the
        /// view model starts loading data as soon as the container or view creates it.
        /// </summary>
        public AboutViewModel()
        {
            InitializeViewModel();
        }

        /// <summary>
        /// Like the other commands here, its target is set in InitializeViewModel; read that wiring
        /// rather than the name to see what a command runs.
        /// </summary>
        public DelegateCommand OpenSoftRootDirectoryCommand { get; set; }
        public DelegateCommand TestAutCommand { get; set; }
        /// <summary>
        /// Wired to SubmitRegisterAsync, so this command submits the registration form.
        /// </summary>
        public DelegateCommand OpenSoftDirectoryCommand { get; set; }
        /// <summary>
        /// Wired to ApplyLoginResult, which opens the machine input dialog.
        /// </summary>
        public DelegateCommand GetMachineInformationCommand { get; set; }
        public DelegateCommand GetPhoneCodeCommand { get; set; }
        public DelegateCommand RegisterCommand { get; set; }
        public DelegateCommand LoginCommand { get; set; }
        public DelegateCommand AuthorizeCommand { get; set; }
        public DelegateCommand RefreshAuthorizeCommand { get; set; }
        public bool IsRefreshAuthorizeButtonAnimate { get; set; }
        public bool IsAutorizeButtonAnimate { get; set; }
        public bool IsLoginAnimate { get; set; }
        /// <summary>
        /// Holds an ARGB hex string: red while offline, green once RefreshAuthorize reports an end
        /// time.
        /// </summary>
        public string OnLineStatusColor { get; set; }
        public string OnLineStatus { get; set; }
        public string? LoginTips { get; set; }
        public string? RegisterPassword2 { get; set; }
        public string? RegisterPassword1 { get; set; }
        public string? RegisterCompany { get; set; }
        public string? PhoneCode { get; set; }
        public string? RegisterPhoneNumber { get; set; }
        public string? OnLineAuthorizeEndTime { get; set; }
        public bool IsOnline { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        /// <summary>
        /// Lists every module returned by the server; modules whose Count is below one carry a "* "
        /// prefix added during refresh or authorize.
        /// </summary>
        public ObservableCollection<AuthorizeItemModel> AuthorizedItems { get; set; }
        /// <summary>
        /// 选中授权模块
        /// </summary>
        public string SelectedAuthorizeMoule { get; set; }
        /// <summary>
        /// Holds only the names of modules with no remaining count, prefix included, and serves as
        /// the choices for the module combo box.
        /// </summary>
        public ObservableCollection<string> AuthorizeModules { get; set; }
        public string? AuthorizeCode { get; set; }

        /// <summary>
        /// The commands must exist before any binding uses them, so they are created here during
        /// construction.
        /// </summary>
        private void InitializeViewModel()
        {
            // The default selection is the description text of AuthorizePeriod.Day, not an item
            // from AuthorizeModules, which is still empty at this point.
            SelectedAuthorizeMoule = AuthorizePeriod.Day.GetDescription();
            // The title joins the assembly description and version with a space, for example
            // "Aider 1.2.0".
            Title = $"{AssemblyHelper.DescriptionAttribute} {AssemblyHelper.Version}";
            // The screen starts in the offline state (red); only a successful RefreshAuthorize
            // switches it to online.
            OnLineStatusColor = "#FFFF0000";
            OnLineStatus = "当前未连接到授权服务器, 请先联网и";
            AuthorizedItems = new ObservableCollection<AuthorizeItemModel>();
            AuthorizeModules = new ObservableCollection<string>();
            OpenSoftRootDirectoryCommand = new DelegateCommand(() => OpenSoftRootDirectory(this, EventArgs.Empty));
            TestAutCommand = new DelegateCommand(TestAuthorize);
            OpenSoftDirectoryCommand = new DelegateCommand(() => SubmitRegisterAsync());
            GetMachineInformationCommand = new DelegateCommand(ApplyLoginResult);
            GetPhoneCodeCommand = new DelegateCommand(GetPhoneCode);
            RegisterCommand = new DelegateCommand(OpenRegisterDialog);
            LoginCommand = new DelegateCommand(Login);
            AuthorizeCommand = new DelegateCommand(Authorize);
            RefreshAuthorizeCommand = new DelegateCommand(RefreshAuthorize);
            // A session saved from an earlier login triggers an immediate background refresh, so
            // the module list fills without user action.
            var configService = App.Container.Resolve<ISchedulerService>();
            if (configService.LoginInfo.IsLogin)
            {
                RefreshAuthorize();
            }
            // The hint shows the stored phone number when it passes IsMobilePhoneNumber; a null or
            // malformed number falls back to the machine code.
            LoginTips = IsMobilePhoneNumber(configService.LoginInfo.PhoneNumber) ? configService.LoginInfo.PhoneNumber : configService.LoginInfo.MachineCode;
            var registerAccountItemModel = App.Container.Resolve<RegisterAccountItemModel>();
            // The registration form is prefilled from the container's RegisterAccountItemModel,
            // using a fixed default company name when none is stored.
            RegisterCompany = string.IsNullOrWhiteSpace(registerAccountItemModel.Company) ? "天津xxxxxxx公司" : registerAccountItemModel.Company;
            RegisterPhoneNumber = IsMobilePhoneNumber(registerAccountItemModel.PhoneNumber) ? registerAccountItemModel.PhoneNumber : "13000000000";
        }

        /// <summary>
        /// Applies the entered authorization code for the selected period and runs the scheduler's
        /// Job1 to act on it. Being async void, any failure inside the try is only logged and never
        /// reaches the caller.
        /// </summary>
        public override async void FinalAction()
        {
            var configService = App.Container.Resolve<ISchedulerService>();
            var logServilce = App.Container.Resolve<ILogService>();
            try
            {
                // A missing code throws here, so it is logged by the catch below and nothing is
                // written to the config.
                if (AuthorizeCode == null) throw new ArgumentNullException(nameof(AuthorizeCode));
                configService.UpdateAuthorizeCode(AuthorizeCode, SelectedAuthorizeMoule);
                await App.Container.Resolve<ISchedulerService>().Job1();
                MassageExtension.ShowDialog("点击授权成功");
                // After a one-second pause, a separate task rereads the scheduler config file and
                // shows a second confirmation only if a non-blank code was saved there. The pause
                // gives the update time to land on disk before the file is read.
                var task = new Task(() =>
                {
                    Thread.Sleep(1000);
                    var fileFullPath = Path.Combine(AssemblyHelper.ExecutableAssemblyLocation,
                        $"{SchedulerConst.SchedulerConfigFileName}.json");
                    var configJson = File.ReadAllText(fileFullPath);
                    var configInfo =
                        JsonConvert.DeserializeObject<SchedulerConfigurationDto>(configJson);
                    if (!string.IsNullOrWhiteSpace(configInfo!.AuthorizeCodeInfo.AuthorizeCode))
                        MassageExtension.ShowDialog("授权码认证更新成功!");
                });
                task.Start();
            }
            catch (Exception ex)
            {
                // The stack trace goes to the automation log, and the source, stack trace and
                // message go to the startup log as three separate entries.
                logServilce.SaveLog("执行自动化日志.txt", ex.StackTrace);
                logServilce.SaveLog($"启动日志.txt", ex.Source);
                logServilce.SaveLog($"启动日志.txt", ex.StackTrace);
                logServilce.SaveLog($"启动日志.txt", ex.Message);
            }
        }

        /// <summary>
        /// Clears all three busy flags at once.
        /// </summary>
        private void ResetAnimations()
        {
            IsAutorizeButtonAnimate = false;
            IsLoginAnimate = false;
            IsRefreshAuthorizeButtonAnimate = false;
        }

        /// <summary>
        /// Validates the form, then sends a RegisterDto to the remote service while a loading
        /// window is shown. The checks run in a fixed order and the first failure shows its message
        /// and returns, so with a blank code and a blank phone number only the code message
        /// appears.
        /// </summary>
        private async Task SubmitRegisterAsync()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(PhoneCode))
                {
                    MassageExtension.ShowDialog("请输入手机验证码!");
                    return;
                }
                if (string.IsNullOrWhiteSpace(RegisterPhoneNumber))
                {
                    MassageExtension.ShowDialog("手机号码不能为空!");
                    return;
                }
                if (!IsMobilePhoneNumber(RegisterPhoneNumber))
                {
                    MassageExtension.ShowDialog("手机号码格式不正确!");
                    return;
                }
                if (string.IsNullOrWhiteSpace(RegisterCompany))
                {
                    MassageExtension.ShowDialog("单位名字不能为空!");
                    return;
                }
                // Both password fields must be filled, but the two values are not compared here;
                // they are sent as Password and ConfirmPassword.
                if (string.IsNullOrWhiteSpace(RegisterPassword2) || string.IsNullOrWhiteSpace(RegisterPassword1))
                {
                    MassageExtension.ShowDialog("用户密码不能为空!");
                    return;
                }
                BaseThemedWindow window = MessageBoxExtension.ShowLoading();
                var registerDto = new RegisterDto()
                {
                    PhoneCode = PhoneCode,
                    PhoneNumber = RegisterPhoneNumber,
                    Company = RegisterCompany,
                    Password = RegisterPassword1,
                    ConfirmPassword = RegisterPassword2
                };
                var dataService = App.Container.Resolve<IRemoteService>();
                // The timeout handler closes the same loading window and shows a network error. A
                // new handler is attached to the resolved service on every submit.
                dataService.HttpRequestTimeout += (sender2, e2) =>
                {
                    MassageExtension.HideDialog(window);
                    MassageExtension.ShowDialog("网络请求异常，请稍后再试！");
                };
                var res = await dataService.RegisterAsync(registerDto);
                // The loading window is closed and the server's message is shown whatever the
                // result of the request.
                MassageExtension.HideDialog(window);
                MassageExtension.ShowDialog(res.Message);
                // The start button is disabled on every open window whose content is an
                // AccountDisView, once the register call returns.
                foreach (Window item in Application.Current.Windows)
                {
                    if (item.Content is AccountDisView view)
                    {
                        view.StartButton.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the user sees no message from this path.
                var log = App.Container.GetRequiredService<ILogService>();
                log.SaveLog("执行自动化日志.txt", ex.StackTrace);
            }
        }

        internal void ApplyLoginResult()
        {
            // Opens InputMachineDisView as a dialog with the title "ios" and no parameter.
            new InputMachineDisView().ShowDialogView("ios", null);
        }

        /// <summary>
        /// Requests an SMS verification code for RegisterPhoneNumber on a thread-pool task. The
        /// busy flag is set before the task starts.
        /// </summary>
        private void GetPhoneCode()
        {
            var service = App.Container.Resolve<IRemoteService>();
            IsLoginAnimate = true;

            Task.Run(async () =>
            {
                try
                {
                    // The phone checks run inside the task, so a blank or malformed number only
                    // shows a message and sends no request.
                    if (string.IsNullOrWhiteSpace(RegisterPhoneNumber))
                    {
                        MassageExtension.ShowDialog("手机号码不能为空!");
                        return;
                    }
                    if (!IsMobilePhoneNumber(RegisterPhoneNumber))
                    {
                        MassageExtension.ShowDialog("手机号码格式不正确!");
                        return;
                    }
                    var response = await service.GetPhoneCodeAsync(RegisterPhoneNumber);
                    MassageExtension.ShowDialog(response.Message);
                    // Starting GoSafe touches a view object, so the window scan runs on the
                    // dispatcher thread.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (Window item in Application.Current.Windows)
                        {
                            if (item.Content is AccountDisView accountDisView)
                            {
                                accountDisView.GoSafe.Start();
                            }
                        }
                    });
                }
                catch (ValidationException ex)
                {
                    var configService = App.Container.Resolve<ISchedulerService>();
                    await configService.SetLogInfoAsync(false);
                    Execute.OnUiThread(() => IsLoginAnimate = false);
                    MassageExtension.ShowDialog(ex.Message);
                    var log = App.Container.GetRequiredService<ILogService>();
                    log.SaveLog($"{SchedulerConst.SchedulerExceptionFileName}.txt", ex.StackTrace);
                }
                catch (Exception ex)
                {
                    MassageExtension.ShowDialog(ex.Message);
                    var log = App.Container.GetRequiredService<ILogService>();
                    log.SaveLog($"{SchedulerConst.SchedulerExceptionFileName}.txt", ex.StackTrace);
                }
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Has the signature of a System.Timers elapsed handler and only clears the login busy
        /// flag.
        /// </summary>
        private void KeepAlive(object? sender, ElapsedEventArgs e)
        {
            IsLoginAnimate = false;
        }

        private void OpenRegisterDialog()
        {
            // Opens the registration dialog at a fixed 450 by 700 size that cannot be resized,
            // with this view model's Title.
            new RegisterDisView().ShowDialogView(Title, null, width: 450, height: 700, resize: false);
        }

        /// <summary>
        /// Logs in with the values currently bound to UserName, Password and PhoneCode. On success
        /// it shows the start button in each AccountDisView and calls RaiseCanExecuteChanged so
        /// SaveLoginInfoCommand checks again whether it can run.
        /// </summary>
        private void Login()
        {
            IsLoginAnimate = true;
            Task.Run(async () =>
            {
                var isLogin = await new LoginAct().LoginSaveAsync(UserName, Password, PhoneCode);
                if (isLogin.IsSuccess)
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (Window item in Application.Current.Windows)
                        {
                            if (item.Content is AccountDisView accountDisView)
                            {
                                accountDisView.ShowStartButton = true;
                                accountDisView.SaveLoginInfoCommand.RaiseCanExecuteChanged();
                            }
                        }
                    });
                }
                // Runs whether the login succeeded or failed, so the busy flag is cleared in both
                // cases.
                Execute.OnUiThread(() => IsLoginAnimate = false);
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Logs in again with the credentials stored in the scheduler config file rather than the
        /// bound fields, then reloads the module lists into any open AboutDisView. Any exception
        /// clears the busy flag and shows its message in a message box.
        /// </summary>
        private void Authorize()
        {
            IsAutorizeButtonAnimate = true;

            Task.Run(async () =>
            {
                try
                {
                    var logService = App.Container.Resolve<ILogService>();
                    var path = Path.Combine(AssemblyHelper.ExecutableAssemblyLocation, $"{SchedulerConst.SchedulerConfigFileName}.json");
                    var configContent = await logService.ReadFileContentAsync(path);
                    var configDto = JsonConvert.DeserializeObject<SchedulerConfigurationDto>(configContent);
                    var service = App.Container.Resolve<ISchedulerService>();
                    var isLogin = await new LoginAct().LoginSaveAsync(configDto.LoginInfo.PhoneNumber,
                        configDto.LoginInfo.Password, configDto.LoginInfo.PhoneCode);
                    if (isLogin.IsSuccess)
                    {
                        var response = await service.HttpGetAboutDataAsync();
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            foreach (Window item in Application.Current.Windows)
                            {
                                if (item.Content is AccountDisView accountDisView)
                                {
                                    accountDisView.ShowStartButton = true;
                                    accountDisView.SaveLoginInfoCommand.RaiseCanExecuteChanged();
                                }

                                if (item.Content is AboutDisView aboutDisView)
                                {
                                    // Modules with Count below one get a "* " prefix before both
                                    // collections are built. For example, A with Count 0 and B
                                    // with Count 2 give AuthorizedItems "* A", "B" and
                                    // AuthorizeModules "* A".
                                    foreach (var _item in response.AuthorizeModules.Where(w => w.Count < 1))
                                    {
                                        _item.Module = $"* {_item.Module}";
                                    }
                                    AuthorizedItems = new ObservableCollection<AuthorizeItemModel>(response.AuthorizeModules);
                                    AuthorizeModules = new ObservableCollection<string>(response.AuthorizeModules.Where(w => w.Count < 1).Select(w => w.Module).ToList());
                                    // Selecting index 0 picks the first unlicensed module; this
                                    // line runs only after the new collection has been assigned.
                                    aboutDisView.AboutModuleNameComboBox.SelectedIndex = 0;

                                    // This handler is attached only after the request has already
                                    // returned, so it covers later requests raised through this
                                    // response object.
                                    response.HttpGetAboutDataRequestExceptionEventHandler += (sender2, e2) =>
                                    {
                                        MassageExtension.ShowDialog("网络请求异常，请稍后再试！");
                                    };
                                }

                            }

                        });
                    }

                    Execute.OnUiThread(() => IsAutorizeButtonAnimate = false);
                }
                catch (Exception ex)
                {
                    Execute.OnUiThread(() => IsAutorizeButtonAnimate = false);
                    MessageBox.Show(ex.Message);
                }
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// 判断是否为手机格式
        /// </summary>
        public static bool IsMobilePhoneNumber(string str_handset)
        {
            var result = false;
            try
            {
                // A null input makes Regex.IsMatch throw ArgumentNullException, which the empty
                // catch turns into false.
                result = Regex.IsMatch(str_handset, @"^[1](([3][0-9])|([4][5-9])|([5][0-35-9])|([6][56])|([7][0-8])|([8][0-9])|([9][189]))[0-9]{8}$");

            }
            catch
            {
            }

            return result;
        }

        /// <summary>Opens the program's folder.</summary>
        private void OpenSoftRootDirectory(object sender, EventArgs e)
        {
            // UseShellExecute is required so the directory path opens in the system file browser;
            // without the shell, starting a folder path fails.
            Process.Start(new ProcessStartInfo(AssemblyHelper.ExecutableAssemblyLocation) { UseShellExecute = true });
        }

        /// <summary>Runs this device's authorisation again and shows the result in the island, as the start does.</summary>
        private async void TestAuthorize()
        {
            var authorize = App.Container.Resolve<IAuthorize>();
            DynamicIslandHost.BeginVerify(AuthorizeTextHelper.GetVerifyingText());
            await authorize.GetDeviceAuthorizeAsync();
            // The three items of the tuple are passed to ShowResult in order.
            var result = AuthorizeTextHelper.GetIslandResultTexts(authorize);
            DynamicIslandHost.ShowResult(result.Item1, result.Item2, result.Item3);
        }

        /// <summary>
        /// Shows the offline state first, then fetches about data in the background and switches to
        /// the online state only when the server returns an authorization end time.
        /// </summary>
        private void RefreshAuthorize()
        {
            OnLineStatusColor = "#FFFF0000";
            OnLineStatus = "当前未连接到授权服务器, 请先联网п";
            IsOnline = false;
            IsRefreshAuthorizeButtonAnimate = true;

            Task.Run(async () =>
            {
                try
                {
                    var logService = App.Container.Resolve<ILogService>();
                    var path = Path.Combine(AssemblyHelper.ExecutableAssemblyLocation, $"{SchedulerConst.SchedulerConfigFileName}.json");
                    var configContent = await logService.ReadFileContentAsync(path);
                    var configDto = JsonConvert.DeserializeObject<SchedulerConfigurationDto>(configContent);
                    var service = App.Container.Resolve<ISchedulerService>();
                    var response = await service.HttpGetAboutDataAsync();

                    // The stored phone number, password and code are copied into the login fields,
                    // so a later Login call uses them.
                    UserName = configDto.LoginInfo.PhoneNumber;
                    Password = configDto.LoginInfo.Password;
                    PhoneCode = configDto.LoginInfo.PhoneCode;


                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (Window item in Application.Current.Windows)
                        {
                            if (item.Content is AboutDisView aboutDisView)
                            {
                                if (response.OnLineAuthorizeEndTime.HasValue)
                                {
                                    OnLineStatus = "当前连接到授权服务器, 授权有效期至";
                                    OnLineStatusColor = "#FF0AA76B";
                                    // The end time is written in Chinese date form, with year,
                                    // month and day without leading zeros and a 24-hour time.
                                    OnLineAuthorizeEndTime = response.OnLineAuthorizeEndTime.Value.ToString("yyyy年M月d日 HH:mm:ss");
                                    IsOnline = true;

                                    foreach (var _item in response.AuthorizeModules.Where(w => w.Count < 1))
                                    {
                                        _item.Module = $"* {_item.Module}";
                                    }

                                    AuthorizedItems = new ObservableCollection<AuthorizeItemModel>(response.AuthorizeModules);
                                    // Count <= 0 here selects the same modules as the Count < 1
                                    // filter in Authorize.
                                    AuthorizeModules = new ObservableCollection<string>(response.AuthorizeModules.Where(w => w.Count <= 0).Select(w => w.Module).ToList());
                                    response.HttpGetAboutDataRequestExceptionEventHandler += (sender, e) =>
                                    {
                                        MassageExtension.ShowDialog("网络请求异常，请稍后再试！");
                                    };
                                }
                                else
                                {
                                    // When there is no end time, only the response object is
                                    // marked as OK and successful; the view stays in the offline
                                    // state set at the start.
                                    response.HttpRequestStatusCode = System.Net.HttpStatusCode.OK;
                                    response.IsSuccess = true;
                                }
                            }


                        }

                    });
                }
                catch (Exception ex)
                {
                    Execute.OnUiThread(() => IsRefreshAuthorizeButtonAnimate = false);
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    // The finally block clears the busy flag even after the catch has already done
                    // so, so every path ends with the animation stopped.
                    Execute.OnUiThread(() => IsRefreshAuthorizeButtonAnimate = false);
                }
            }).ConfigureAwait(true);
        }
    }
}
