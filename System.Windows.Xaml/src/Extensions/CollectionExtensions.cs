using System.Collections;
using System.Globalization;
using System.Text.Json;
using System.Windows.Xaml.Providers;
using System.Windows.Xaml.Services.Abstractions;

namespace System.Windows.Xaml.Extensions;

public static class CollectionExtensions
{
    /// <summary>Runs a lazy sequence through (each element's projection runs once).</summary>
    public static void Action(this IEnumerable source)
    {
        foreach (var _ in source)
        {
        }
    }

    /// <summary>True when the collection is empty, after the message has been shown; false when it holds something.</summary>
    public static bool Some(this IEnumerable source, string message)
    {
        if (source != null && source.GetEnumerator().MoveNext()) return false;
        Provider<IDialogService>.GetOrAdd().ShowMessage("提示", message);
        return true;
    }

    /// <summary>The list a JSON array holds.</summary>
    public static List<T> CreateSerializeObj<T>(this string json) => JsonSerializer.Deserialize<List<T>>(json);

    /// <summary>The object as JSON, as it is stored and looked up by.</summary>
    public static string CreateSerializeObj(this object value) => value.JsonSerialize();

    public static string JsonSerialize(this object value) => JsonSerializer.Serialize(value, value.GetType());

    public static T To<T>(this object value) => (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
}
