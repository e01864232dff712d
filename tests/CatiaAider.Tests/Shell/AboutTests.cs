/*
 * Points the authorize API at the server on a free local port and deletes the scheduler's config
 * file before and after each test, so that every test starts without any saved scheduler state.
 * Tests check the mobile-number rule, then that registration, phone codes and the About data are
 * all refused. They also check that a scheduler job keeps neither the authorize code nor a login
 * after the refusal, and that the timeout event fires only once the server has gone.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Xaml.Service;
using CatiaAider.Domain.AboutModule.Dtos;
using CatiaAider.Modules.AboutModule.ViewModels;
using CatiaAider.Modules.Infrastructure.Schedule;
using CatiaAider.Modules.Infrastructure.Schedule.Dto;
using CatiaAider.Shared;
using Newtonsoft.Json;
using Xunit;

namespace CatiaAider.Tests.Shell;

/// <summary>The About page's account and licence requests, against the refusing server stand-in.</summary>
[Collection("Servers")]
public class AboutTests : ServerStandInTests
{
    public AboutTests()
    {
        WpfStaticConstants.AUTHORIZE_API_URL = _server.BaseUrl + "/api/Authorize";
        File.Delete(SchedulerService.ConfigPath);
    }

    public override void Dispose()
    {
        base.Dispose();
        File.Delete(SchedulerService.ConfigPath);
    }

    [Fact]
    public void Phone_check_takes_eleven_digit_mobile_numbers_only()
    {
        Assert.True(AboutViewModel.IsMobilePhoneNumber("13000000000"));
        // An eleven-digit string starting with 12 is refused, as is one containing a comma, and
        // null returns false rather than throwing.
        Assert.False(AboutViewModel.IsMobilePhoneNumber("12000000000"));
        Assert.False(AboutViewModel.IsMobilePhoneNumber("15,12345678"));
        Assert.False(AboutViewModel.IsMobilePhoneNumber(null));
    }

    [Fact]
    public async Task Server_refuses_the_account_and_the_code_and_nothing_is_granted_or_kept()
    {
        var remote = new RemoteService();
        bool noAnswer = false;
        // A refused request must not raise the timeout event; only the final request, made after
        // the server has stopped, sets this flag.
        remote.HttpRequestTimeout += (_, _) => noAnswer = true;
        var registered = await remote.RegisterAsync(new RegisterDto { PhoneNumber = "13000000000", Password = "p", ConfirmPassword = "p" });
        Assert.False(registered.IsSuccess);
        Assert.Contains("not licensed", registered.Message);
        Assert.False((await remote.GetPhoneCodeAsync("13000000000")).IsSuccess);
        Assert.False(noAnswer);

        var scheduler = new SchedulerService(new LogService());
        var about = await scheduler.HttpGetAboutDataAsync();
        Assert.False(about.IsSuccess);
        Assert.Null(about.OnLineAuthorizeEndTime);

        // The code is set before the job runs; the refused check then leaves the saved code empty
        // and the login flag false.
        scheduler.UpdateAuthorizeCode("CODE-1", "Day");
        await scheduler.Job1();
        var kept = JsonConvert.DeserializeObject<SchedulerConfigurationDto>(File.ReadAllText(SchedulerService.ConfigPath));
        Assert.Equal("", kept.AuthorizeCodeInfo.AuthorizeCode);
        Assert.False(kept.LoginInfo.IsLogin);

        // Once the server is disposed, the next request finds nothing on the port and raises
        // HttpRequestTimeout.
        _server.Dispose();
        await remote.GetPhoneCodeAsync("13000000000");
        Assert.True(noAnswer);
    }
}
