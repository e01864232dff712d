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
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Initialize()
    {
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Release()
    {
    }
    #endregion
}
