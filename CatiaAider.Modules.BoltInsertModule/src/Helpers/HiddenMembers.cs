using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CatiaAider.Shared.Helpers;

// The members below stand for helpers the original assembly hid (obfuscated names and string tables). Nothing is
// decoded: each entry is its own key, and each helper does the plainest thing that lets its caller run.

public static class CaaDebugger
{
    public static readonly string[] global_7 = Keys(nameof(global_7), 7);

    public static readonly string[] global_8 = Keys(nameof(global_8), 6);

    private static string[] Keys(string table, int count) => Enumerable.Range(0, count).Select(i => $"{table}[{i}]").ToArray();
}

public static class XXhuPi2IR6elewB7hY
{
    public static void YNuukVYmcVM(string value)
    {
    }

    public static void YNuukVYmcVM1(string value)
    {
    }

    public static void grK7OxZjKM2(string value)
    {
    }

    public static string pxu77mqYrY(string value) => value;
}

public static class CaaMainModel
{
    /// <summary>The values of the program's settings sections named by the keys (ConfigHelper), by name.</summary>
    public static IDictionary<string, string> VvFPeob8pTGLcrFgG5(StringCollection keys)
    {
        var result = new Dictionary<string, string>();
        foreach (string key in keys)
            foreach (var entry in ConfigHelper.GetSection(key))
                result[entry.Key] = entry.Value;
        return result;
    }
}
