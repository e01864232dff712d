namespace CatiaAider.Shared
{
    /// <summary>Names of the shell's regions (the main window's content area).</summary>
    public static class RegionNames
    {
        public const string ContentRegion = "ContentRegion";
    }

    /// <summary>
    /// Markers in the string messages of the event aggregator: a message holding ShowOperateTip shows
    /// the rest of its text in the operate-tip island, one holding HideOperateTip closes it.
    /// </summary>
    public static class CatiaMessage
    {
        public const string ShowOperateTip = "[ShowOperateTip]";
        public const string HideOperateTip = "[HideOperateTip]";
    }
}
