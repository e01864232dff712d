namespace CatiaAider.Domain.Common
{
    /// <summary>
    /// What the colour dialog is opened with and gives back: one colour (PositiveHex) for a colour
    /// preset, two for a hole-diameter row (holes drilled in the positive and in the reverse direction).
    /// </summary>
    public class MyColorDialogResult
    {
        /// <summary>
        /// The ten colour presets of the colour page, by name.
        /// </summary>
        public enum Row
        {
            Row1 = 1,
            Row2,
            Row3,
            Row4,
            Row5,
            Row6,
            Row7,
            Row8,
            Row9,
            Row10
        }

        public string PositiveHex { get; set; }

        public string ReverseHex { get; set; }
    }
}
