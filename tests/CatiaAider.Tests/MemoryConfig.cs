/*
 * Keeps settings as text in a dictionary, and saving does nothing, so a test can seed and read
 * them directly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Xaml.ProgramConfig;

namespace CatiaAider.Tests;

/// <summary>The settings store, in memory.</summary>
sealed class MemoryConfig : IAppConfig
{
    public readonly Dictionary<string, string> Values = new();
    public bool IsAlready => true;
    /// <summary>
    /// A name that was never set reads as the empty string.
    /// </summary>
    public string GetValue(string propName) => Values.GetValueOrDefault(propName, "");
    public void SetValue(object value, [CallerMemberName] string propName = null) => Values[propName] = value.ToString();
    public Task SaveToFileAsync() => Task.CompletedTask;
}
