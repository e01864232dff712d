using System.Globalization;
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml.ProgramConfig;

/// <summary>
/// A setting kept under the name of the property that reads or writes it, as a typed value.
/// </summary>
public static class AppConfigProperties
{
    /// <summary>The stored value as T; default(T) while nothing is stored under the name.</summary>
    public static T GetProperty<T>(this IAppConfig config, [CallerMemberName] string propName = null)
    {
        var text = config.GetValue(propName);
        return text == "" ? default : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void SaveProperty(this IAppConfig config, object value, [CallerMemberName] string propName = null) =>
        config.SetValue(Convert.ToString(value, CultureInfo.InvariantCulture), propName);
}
