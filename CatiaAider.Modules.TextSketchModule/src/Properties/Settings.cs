namespace CatiaAider.Modules.TextSketchModule.Properties
{
    /// <summary>
    /// The module's one setting.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>
        /// Height of the baseline above the bottom of the text box, as a fraction of its height;
        /// the glyphs are scaled about this line.
        /// </summary>
        public double FontYBaseLinePerc { get; set; } = 0.2;
    }
}
