using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Xaml.Authorize;
using System.Windows.Xaml.Service;
using CatiaAider.Domain.Dtos;
using CatiaAider.Shared;
using Xunit;

namespace CatiaAider.Tests.Xaml;

/// <summary>The jobs that talk to the outside servers, against their stand-ins on this machine.</summary>
[Collection("Servers")]
public class ServerTests : ServerStandInTests
{
    public ServerTests()
    {
        WpfStaticConstants.MY_CONFIG_API_URL = _server.BaseUrl + "/api/MyConfig";
        WpfStaticConstants.AUTHORIZE_API_URL = _server.BaseUrl + "/api/Authorize";
    }

    [Fact]
    public async Task Settings_keep_one_record_per_name_through_new_and_changed_values()
    {
        var config = Loaded();
        config.SetValue("DarkRed", "Colour");
        config.SetValue(12, "DrvSheetCount");
        config.SetValue("SteelBlue", "Colour");
        await config.SaveToFileAsync();

        var reloaded = Loaded();
        Assert.Equal(("SteelBlue", "12", ""), (reloaded.GetValue("Colour"), reloaded.GetValue("DrvSheetCount"), reloaded.GetValue("Missing")));
        var stored = (List<MyConfigModelDto>)(await MyHttpHelperService.Instance.GetAsync<List<MyConfigModelDto>>(WpfStaticConstants.MY_CONFIG_API_URL + "/Gets")).Body;
        Assert.Equal(new[] { "Colour", "DrvSheetCount" }, stored.Select(s => s.PropName).Order());
    }

    [Fact]
    public async Task Refused_device_stays_unlicensed_and_holds_the_single_copy_mutex()
    {
        var authorize = new AuthorizeService();
        await authorize.GetDeviceAuthorizeAsync();

        Assert.Equal(AuthorizeType.NoAuthorize, authorize.Atype);
        Assert.Contains("not licensed", authorize.Message);
        Assert.False(AuthorizeTextHelper.GetIslandResultTexts(authorize).Item1);

        ProgramRuntimeManager.Initialize();
        using (var probe = new Mutex(false, ProgramRuntimeManager.AppMutexName, out bool createdNew))
            Assert.False(createdNew);
        ProgramRuntimeManager.Release();
        using (var probe = new Mutex(false, ProgramRuntimeManager.AppMutexName, out bool createdNew))
            Assert.True(createdNew);
    }

    [Fact]
    public void Log_service_keeps_writes_and_announces_each_entry()
    {
        var log = new LogService();
        LogEntry announced = null;
        log.LogAdded += (_, e) => announced = e;
        var marker = Guid.NewGuid().ToString();

        log.Error(new InvalidOperationException(marker), "test");

        Assert.Equal(LogLevel.Error, announced.Level);
        Assert.Equal(marker, announced.Message);
        Assert.Same(announced, log.Entries.Single());
        Assert.Contains(marker, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "CatiaAider.log")));
        log.Clear();
        Assert.Empty(log.Entries);
    }
}
