namespace CatiaInterop.Shared.Interfaces;

using System.Threading.Tasks;

/// <summary>
/// The CATIA session the program works in. App stays null until a connection succeeds or an
/// application is handed in.
/// </summary>
public interface ICatia
{
    INFITF.Application? App { get; set; }

    /// <summary>Takes the running CATIA through the COM running object table.</summary>
    bool GetApp();

    /// <summary>Takes the running CATIA through the native version-control library.</summary>
    Task<bool> GetActiveApp(bool isCn);

    /// <summary>As GetActiveApp, looking the session up by process id in the running object table.</summary>
    Task<bool> GetActiveAppRotPid(bool isCn);
}
