/*
 * Runs the settings calls against the HTTP server in the inherited _server; the constructor points
 * the static WpfStaticConstants config and authorize URLs at it, and xUnit builds a new instance
 * per test. The test saves values, reloads them and reads the stored records from the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
        // Values come back as text: 12 reads as "12", and an unknown name as "".
        Assert.Equal(("SteelBlue", "12", ""), (reloaded.GetValue("Colour"), reloaded.GetValue("DrvSheetCount"), reloaded.GetValue("Missing")));
        var stored = (List<MyConfigModelDto>)(await MyHttpHelperService.Instance.GetAsync<List<MyConfigModelDto>>(WpfStaticConstants.MY_CONFIG_API_URL + "/Gets")).Body;
        // Colour, set twice, is stored once.
        Assert.Equal(new[] { "Colour", "DrvSheetCount" }, stored.Select(s => s.PropName).Order());
    }
}
