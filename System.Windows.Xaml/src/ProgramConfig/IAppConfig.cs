using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace System.Windows.Xaml.ProgramConfig;

/// <summary>The user's settings, kept by the config API.</summary>
public interface IAppConfig
{
    bool IsAlready { get; }

    string GetValue(string propName);

    void SetValue(object value, [CallerMemberName] string propName = null);

    Task SaveToFileAsync();
}
