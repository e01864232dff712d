/*
 * Keeps the account login and the licence code in a JSON file beside the program and checks them
 * with the licence server over HTTP. SchedulerService loads the file once when built and stamps
 * this device's id into it. It rewrites the whole file after every change, so the file matches its
 * single in-memory copy. LoginAct uses its Post and stores a login only after the server accepts
 * it. RemoteService sends registration and phone-code requests to the same server and signals any
 * request that got no answer.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.Service;
using CatiaAider.Domain.AboutModule.Dtos;
using CatiaAider.Extensions.Infrastructure;
using CatiaAider.Extensions.Ioc;
using CatiaAider.FluentAPI;
using CatiaAider.Modules.Infrastructure.Schedule.Const;
using CatiaAider.Modules.Infrastructure.Schedule.Contracts;
using CatiaAider.Modules.Infrastructure.Schedule.Dto;
using CatiaAider.Shared;
using Newtonsoft.Json;

namespace CatiaAider.Modules.Infrastructure.Schedule
{
    /// <summary>
    /// Keeps the login and the licence code in SchedulerConfig.json beside the program and checks them
    /// with the licence server (AUTHORIZE_API_URL). Only the server's answer grants anything.
    /// </summary>
    public class SchedulerService : ISchedulerService
    {
        private readonly ILogService _log;
        /// <summary>
        /// The in-memory copy of SchedulerConfig.json; each change below alters it and then calls
        /// Save.
        /// </summary>
        private readonly SchedulerConfigurationDto _config;

        public SchedulerService(ILogService log)
        {
            _log = log;
            // A missing file starts from defaults, whose LoginInfo and AuthorizeCodeInfo already
            // exist.
            _config = File.Exists(ConfigPath) ? JsonConvert.DeserializeObject<SchedulerConfigurationDto>(File.ReadAllText(ConfigPath)) : new();
            // The device id is refreshed on every start; when the adapter lookup gives null it
            // becomes an empty string.
            _config.LoginInfo.MachineCode = MacAddressHelper.GetMacByNetworkAdapter() ?? "";
            // The About page reads the file itself (Authorize, RefreshAuthorize).
            Save();
        }

        public static string ConfigPath => Path.Combine(AssemblyHelper.ExecutableAssemblyLocation, $"{SchedulerConst.SchedulerConfigFileName}.json");

        public LoginInfoDto LoginInfo => _config.LoginInfo;

        public void UpdateAuthorizeCode(string code, string module)
        {
            _config.AuthorizeCodeInfo = new AuthorizeCodeInfoDto { AuthorizeCode = code, Module = module };
            Save();
        }

        /// <summary>A code the server does not accept is not kept.</summary>
        public async Task Job1()
        {
            var code = _config.AuthorizeCodeInfo;
            var response = await Post(new { LoginInfo.MachineCode, code.AuthorizeCode, code.Module }, "Code");
            if (response.IsSuccess) return;
            // code is the stored AuthorizeCodeInfo object itself, so blanking it and saving drops
            // the refused code from the file while keeping its module.
            code.AuthorizeCode = "";
            Save();
        }

        public Task SetLogInfoAsync(bool isLogin)
        {
            LoginInfo.IsLogin = isLogin;
            Save();
            return Task.CompletedTask;
        }

        public async Task<AboutDataDto> HttpGetAboutDataAsync()
        {
            var response = await Post(new { LoginInfo.PhoneNumber, LoginInfo.MachineCode }, "About");
            // On success Body is the answer's text from PostAsync. Text that reads as JSON null
            // gives an empty result, and so does a failed call.
            var data = response.IsSuccess ? JsonConvert.DeserializeObject<AboutDataDto>((string)response.Body) ?? new() : new();
            // IsSuccess follows the HTTP outcome, overriding any value the answer's JSON carried.
            data.IsSuccess = response.IsSuccess;
            return data;
        }

        /// <summary>Stores a login the server accepted.</summary>
        internal void SaveLogin(string phoneNumber, string password, string phoneCode)
        {
            LoginInfo.PhoneNumber = phoneNumber;
            LoginInfo.Password = password;
            LoginInfo.PhoneCode = phoneCode;
            LoginInfo.IsLogin = true;
            Save();
        }

        /// <summary>Posts to the licence server; a refusal is logged with its reason.</summary>
        internal async Task<ApiResponse> Post(object body, string action)
        {
            var response = await MyHttpHelperService.Instance.PostAsync(body, $"{WpfStaticConstants.AUTHORIZE_API_URL}/{action}");
            // The log source is the class and the action, for example SchedulerService.Login.
            if (!response.IsSuccess) _log.Warning(response.Message, $"{nameof(SchedulerService)}.{action}");
            return response;
        }

        /// <summary>
        /// Serialises the whole configuration, indented, and replaces the file's content.
        /// </summary>
        private void Save() => File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(_config, Formatting.Indented));
    }

    public class RemoteService : IRemoteService
    {
        public event EventHandler HttpRequestTimeout;

        public Task<ApiResponse> RegisterAsync(RegisterDto registerDto) => Post(registerDto, "Register");

        public Task<ApiResponse> GetPhoneCodeAsync(string phoneNumber) => Post(new { PhoneNumber = phoneNumber }, "PhoneCode");

        /// <summary>A request that got no answer at all (no server, time-out) raises HttpRequestTimeout.</summary>
        private async Task<ApiResponse> Post(object body, string action)
        {
            var response = await MyHttpHelperService.Instance.PostAsync(body, $"{WpfStaticConstants.AUTHORIZE_API_URL}/{action}");
            // Only a request that threw carries a StackTrace, since MyHttpHelperService sets it
            // only in its catch. A refusal with an error status therefore does not raise the
            // event.
            if (response.StackTrace != null) HttpRequestTimeout?.Invoke(this, EventArgs.Empty);
            return response;
        }
    }

    public class LoginAct
    {
        /// <summary>Logs in at the account server; a login it accepts is stored, a refusal is shown.</summary>
        public async Task<ApiResponse> LoginSaveAsync(string phoneNumber, string password, string phoneCode)
        {
            // The cast needs the container's ISchedulerService to be a SchedulerService, because
            // Post and SaveLogin are internal members of that class.
            var scheduler = (SchedulerService)App.Container.Resolve<ISchedulerService>();
            var response = await scheduler.Post(new { PhoneNumber = phoneNumber, Password = password, PhoneCode = phoneCode, scheduler.LoginInfo.MachineCode }, "Login");
            // SaveLogin also sets IsLogin to true and rewrites the file; on a refusal nothing is
            // stored and the server's text is shown.
            if (response.IsSuccess) scheduler.SaveLogin(phoneNumber, password, phoneCode);
            else MassageExtension.ShowDialog(response.Message);
            return response;
        }
    }
}
