using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CatiaAider.Domain.AboutModule.Dtos;
using CatiaAider.Modules.AboutModule.Models;
using CatiaAider.Modules.Infrastructure.Schedule.Dto;
using CatiaAider.Shared;

namespace CatiaAider.Modules.Infrastructure.Schedule.Const
{
    public static class SchedulerConst
    {
        /// <summary>The account and licence-code file beside the program (.json).</summary>
        public const string SchedulerConfigFileName = "SchedulerConfig";

        /// <summary>The log file of failed account and licence requests (.txt).</summary>
        public const string SchedulerExceptionFileName = "SchedulerException";
    }
}

namespace CatiaAider.Modules.Infrastructure.Schedule.Dto
{
    /// <summary>What SchedulerConfig.json holds.</summary>
    public class SchedulerConfigurationDto
    {
        public LoginInfoDto LoginInfo { get; set; } = new();
        public AuthorizeCodeInfoDto AuthorizeCodeInfo { get; set; } = new();
    }

    public class LoginInfoDto
    {
        public bool IsLogin { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public string PhoneCode { get; set; }

        /// <summary>This device's id, as the device authorisation sends it.</summary>
        public string MachineCode { get; set; }
    }

    public class AuthorizeCodeInfoDto
    {
        public string AuthorizeCode { get; set; }
        public string Module { get; set; }
    }

    /// <summary>What the licence server answers about the account's licence.</summary>
    public class AboutDataDto
    {
        public List<AuthorizeItemModel> AuthorizeModules { get; set; } = new();
        public DateTime? OnLineAuthorizeEndTime { get; set; }
        public HttpStatusCode HttpRequestStatusCode { get; set; }
        public bool IsSuccess { get; set; }
        public event EventHandler HttpGetAboutDataRequestExceptionEventHandler;
    }
}

namespace CatiaAider.Modules.Infrastructure.Schedule.Contracts
{
    /// <summary>The account and licence state of this program, and its checks with the licence server.</summary>
    public interface ISchedulerService
    {
        LoginInfoDto LoginInfo { get; }

        void UpdateAuthorizeCode(string code, string module);

        /// <summary>Submits the stored licence code.</summary>
        Task Job1();

        Task SetLogInfoAsync(bool isLogin);

        Task<AboutDataDto> HttpGetAboutDataAsync();
    }

    /// <summary>The account server's requests.</summary>
    public interface IRemoteService
    {
        /// <summary>A request got no answer.</summary>
        event EventHandler HttpRequestTimeout;

        Task<ApiResponse> RegisterAsync(RegisterDto registerDto);

        Task<ApiResponse> GetPhoneCodeAsync(string phoneNumber);
    }
}
