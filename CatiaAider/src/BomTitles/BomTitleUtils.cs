using System;
using System.Collections.Generic;
using System.Linq;

namespace BomTitles;

/// <summary>
/// The groups dictionaries map a title to a list of int indexes. They are passed in and changed in
/// place rather than returned.
/// </summary>
internal static class BomTitleUtils
{
    /// <summary>
    /// "title=value" entries separated by ';', ',' or line breaks, e.g. "零件号;数量;材料=0". A title alone has
    /// the value "". Blanks around titles and values are dropped; a later entry for a title replaces an earlier one.
    /// </summary>
    public static Dictionary<string, string> ParseTitleConfig(string bomTitleConfig)
    {
        var config = new Dictionary<string, string>();
        foreach (var entry in (bomTitleConfig ?? "").Split(new[] { ';', ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = entry.Split('=', 2);
            var title = parts[0].Trim();
            if (title.Length > 0) config[title] = parts.Length > 1 ? parts[1].Trim() : "";
        }
        return config;
    }

    /// <summary>Adds the index to the title's group, creating the group; an index already there is not added twice.</summary>
    public static void AddIndexToGroup(Dictionary<string, List<int>> groups, string title, int index)
    {
        if (!groups.TryGetValue(title, out var indexes)) groups[title] = indexes = new List<int>();
        if (!indexes.Contains(index)) indexes.Add(index);
    }

    /// <summary>Takes the index out of every group; a group left empty is dropped.</summary>
    public static void RemoveIndexFromGroup(Dictionary<string, List<int>> groups, int index)
    {
        foreach (var title in groups.Keys.ToList())
        {
            groups[title].Remove(index);
            if (groups[title].Count == 0) groups.Remove(title);
        }
    }

    /// <summary>
    /// The titles to show, in their given order: all of them when the config is empty, else those it names,
    /// except a title whose value is "0" or "false".
    /// </summary>
    public static List<string> SelectColumnTitles(Dictionary<string, string> titleConfig, IEnumerable<string> titles)
    {
        if (titleConfig == null || titleConfig.Count == 0) return titles.ToList();
        var filter = new ColumnTitleFilter
        {
            AllowedTitles = titleConfig.Where(c => c.Value != "0" && !c.Value.Equals("false", StringComparison.OrdinalIgnoreCase))
                .Select(c => c.Key).ToHashSet()
        };
        return titles.Where(filter.Matches).ToList();
    }

    private sealed class ColumnTitleFilter
    {
        public HashSet<string> AllowedTitles;

        internal bool Matches(string title)
        {
            return AllowedTitles.Contains(title);
        }
    }
}
