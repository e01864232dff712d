namespace CatiaAider.UserControls.Common;

using System;
using System.Globalization;

/// <summary>Conversions between WPF colours and System.Drawing colours.</summary>
public static class CommonColors
{
    public static System.Drawing.Color ConvertFromWindowColorToSystemColor(System.Windows.Media.Color color) =>
        System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

    /// <summary>A WPF colour in its text form, "#AARRGGBB" or "#RRGGBB" (opaque); blank gives transparent black.</summary>
    public static System.Drawing.Color ConvertFromWindowColorToSystemColor(string color)
    {
        if (string.IsNullOrWhiteSpace(color)) return System.Drawing.Color.FromArgb(0);
        var hex = color.TrimStart('#');
        var argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return System.Drawing.Color.FromArgb((int)(hex.Length <= 6 ? argb | 0xFF000000 : argb));
    }
}
