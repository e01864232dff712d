using System.Windows.Xaml.Providers;
using CatiaInterop.Shared.Interfaces;

namespace System.Windows.Xaml.Utils;

public static class MoucheroUtilities
{
    /// <summary>Connects to the running CATIA unless the program already has it.</summary>
    public static void Init()
    {
        var catia = Provider<ICatia>.GetOrAdd();
        if (catia.App == null) catia.GetApp();
    }
}
