using System.Collections.Generic;

namespace BomTitles;

/// <summary>
/// The groups dictionaries map a title to a list of int indexes. They are passed in and changed in
/// place rather than returned.
/// </summary>
internal static class BomTitleUtils
{
    public static Dictionary<string, string> ParseTitleConfig(string bomTitleConfig)
    {
        return null;
    }

    public static void AddIndexToGroup(Dictionary<string, List<int>> groups, string title, int index)
    {
    }

    public static void RemoveIndexFromGroup(Dictionary<string, List<int>> groups, int index)
    {
    }

    public static List<string> SelectColumnTitles(Dictionary<string, string> titleConfig, IEnumerable<string> titles)
    {
        return null;
    }

    private sealed class ColumnTitleFilter
    {
        public HashSet<string> AllowedTitles;

        internal bool Matches(string title)
        {
            return true;
        }
    }
}
