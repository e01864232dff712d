using System.Globalization;
using System.Threading.Tasks;
using CatiaAider.Shared;

namespace System.Windows.Xaml.Authorize;

public enum AuthorizeType
{
    NoAuthorize,
    FormalAuthorize
}

public interface IAuthorize
{
    AuthorizeType Atype { get; }

    event EventHandler AuthorizeTypeChanged;

    Task GetDeviceAuthorizeAsync();
}

/// <summary>
/// Device authorisation: the licence server is asked about this machine; only its answer can make
/// the licence formal. No answer, or a refusal, leaves the program unauthorised.
/// </summary>
public class AuthorizeService : IAuthorize
{
    private AuthorizeType _atype = AuthorizeType.NoAuthorize;

    public AuthorizeType Atype
    {
        get => _atype;
        private set
        {
            if (_atype == value) return;
            _atype = value;
            AuthorizeTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler AuthorizeTypeChanged;

    /// <summary>The server's reason when it did not authorise this device.</summary>
    public string Message { get; private set; }

    public async Task GetDeviceAuthorizeAsync()
    {
        var device = new { DeviceId = MacAddressHelper.GetMacByNetworkAdapter() ?? "" };
        var response = await MyHttpHelperService.Instance.PostAsync(device, $"{WpfStaticConstants.AUTHORIZE_API_URL}/Device");
        Message = response.IsSuccess ? "" : response.Message;
        Atype = response.IsSuccess && Enum.TryParse(response.Body as string, out AuthorizeType granted) ? granted : AuthorizeType.NoAuthorize;
    }
}

/// <summary>Texts of the licence badge and of the start-up island, in the UI language.</summary>
public static class AuthorizeTextHelper
{
    private static bool IsCn => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh";

    public static string GetVerifyingText() => IsCn ? "正在验证授权…" : "Verifying licence…";

    public static string GetAuthorizeText(IAuthorize authorize) => authorize.Atype == AuthorizeType.FormalAuthorize
        ? IsCn ? "正式授权" : "Licensed"
        : IsCn ? "未授权" : "Unlicensed";

    /// <summary>(success, title, subtitle) for the island.</summary>
    public static (bool, string, string) GetIslandResultTexts(IAuthorize authorize) => authorize.Atype == AuthorizeType.FormalAuthorize
        ? (true, GetAuthorizeText(authorize), IsCn ? "本设备已授权" : "This device is licensed")
        : (false, GetAuthorizeText(authorize), IsCn ? "本设备未获授权" : "This device is not licensed");
}
