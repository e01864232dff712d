namespace CatiaAider.UserControls.Utils.Extensions;

public static class ColorExtensions
{
    /// <summary>The colour as WPF writes it, "#AARRGGBB".</summary>
    public static string ToHex(this System.Drawing.Color color) => $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
}
