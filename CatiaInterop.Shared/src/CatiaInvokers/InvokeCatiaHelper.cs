namespace CatiaInterop.Shared.CatiaInvokers;

using System.Threading.Tasks;

/// <summary>
/// Calls into CATIA made for the modules; its members come with their callers.
/// </summary>
public static class InvokeCatiaHelper
{
    /// <summary>
    /// The connected CATIA's version as "version.release.servicepack", e.g. "5.23.0" for V5R23;
    /// empty when no CATIA is connected.
    /// </summary>
    public static Task<string> GetCATIAVersion() => Task.Run(() =>
    {
        var configuration = CatiaApp.Application?.SystemConfiguration;
        return configuration is null ? string.Empty : $"{configuration.Version}.{configuration.Release}.{configuration.ServicePack}";
    });
}
