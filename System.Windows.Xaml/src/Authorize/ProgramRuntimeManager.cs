using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Xaml.Authorize.Models;

namespace System.Windows.Xaml.Authorize;

public static class ProgramRuntimeManager
{
    #region : MutexReleaseCondition
    /// <summary>
    /// Name of the single-instance mutex. Changing it lets builds using different names run side by
    /// side.
    /// </summary>
    public const string AppMutexName = "CYTAREX_CatiaAider_Authorized_Running";
    private static Mutex m_instance;
    private static readonly object SingleObj = new();
    /// <summary>
    /// Takes the named mutex and holds it. Without a formal licence only one copy may run, so a
    /// copy that finds it held by another ends here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Initialize()
    {
        lock (SingleObj)
        {
            if (m_instance != null) return;
            m_instance = new Mutex(true, AppMutexName, out bool createdNew);
            if (!createdNew) Environment.Exit(0);
        }
    }
    /// <summary>
    /// Lets the mutex go (formal licence): closing it frees the name for other copies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Release()
    {
        lock (SingleObj)
        {
            m_instance?.Dispose();
            m_instance = null;
        }
    }
    #endregion
}
