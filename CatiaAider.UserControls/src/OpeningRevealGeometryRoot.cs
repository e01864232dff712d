/*
 * Builds the region an opening reveal has uncovered once it ends: the whole rectangle for the two
 * wipe styles, and a centred circle for CircleClassic, RadialIris and CenterOut.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace CatiaAider.UserControls;

/// <summary>开场遮罩的渐显方式。</summary>
public enum OpeningRevealStyle
{
    CircleClassic,
    WipeBottomToTop,
    WipeLeftToRight,
    RadialIris,
    CenterOut
}

public static class OpeningRevealGeometryRoot
{
    /// <summary>
    /// 渐显完成时该方式所露出的区域：擦除方式为整个矩形，圆形方式为以区域中心为圆心、半对角线为半径的圆（恰好盖住四角）。
    /// </summary>
    public static Geometry BuildRevealGeometry(OpeningRevealStyle style, Rect area)
    {
        // For example, a 300×400 area has a 500 diagonal, so r = 250 and the circle just reaches
        // every corner.
        double r = Math.Sqrt(area.Width * area.Width + area.Height * area.Height) / 2;
        Geometry g = style is OpeningRevealStyle.WipeBottomToTop or OpeningRevealStyle.WipeLeftToRight
            ? new RectangleGeometry(area)
            : new EllipseGeometry(new Point(area.X + area.Width / 2, area.Y + area.Height / 2), r, r);
        // Once frozen, the geometry can no longer change and can be shared across threads.
        g.Freeze();
        return g;
    }
}
