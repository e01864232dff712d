/*
 * Plays a lightning strike that leaves a glowing vertical seam. Setup builds a jagged bolt
 * polyline with two short branches, a full-size flash rectangle and a seam rectangle. It stores
 * the bolt's final x in _boltX, which is where the seam opens. StepFrame is purely a function of
 * t. Before 520ms the bolt flickers faintly; it then strikes fully for 120ms with a flash, and a
 * weaker flash marks RevealStartMs. From RevealStartMs the seam widens and then fades.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// Lightning Crack One（单道闪电裂隙）
/// 顶端白色折线闪电先以 0.45 透明度弱闪 3 下，随后劈下（可见 120ms）并带 2 条亮金分支；
/// reveal 时在落点处亮起一道竖直裂缝（宽度 6→20px，亮度向两端衰减）后淡出。
/// </summary>
public class LightningCrackFx : OpeningFxBase
{
    const double StrikeMs = 520.0, BoltVisibleMs = 120.0;
    const double FlashMs = 130.0, ReFlashMs = 90.0;
    const double SeamGrowMs = 320.0, SeamFadeMs = 500.0, SeamMaxW = 20.0;

    Polyline _bolt = null!;
    Rectangle _flash = null!;
    Rectangle _seam = null!;

    readonly List<Polyline> _branches = new();
    double _boltX;

    protected override int RevealStartMs => 1050;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.CenterOut;

    protected override void Setup(double w, double h)
    {
        // The bolt starts 6px above the top edge, at 42–58% of the width. It steps down 12–28px at
        // a time, with up to ±15px sideways, until it reaches 78% of h. The last y is clamped
        // there, and the final x becomes _boltX.
        double sx = w * (0.42 + Rand.NextDouble() * 0.16);
        var pts = new PointCollection();
        pts.Add(new Point(sx, -6));
        double px = sx, py = -6.0;
        double yEnd = h * 0.78;
        while (py < yEnd)
        {
            py += 12.0 + Rand.NextDouble() * 16.0;
            px += (Rand.NextDouble() * 2.0 - 1.0) * 15.0;
            pts.Add(new Point(px, Math.Min(py, yEnd)));
        }
        _boltX = px;
        _bolt = new Polyline { Points = pts, Stroke = GetSolidBrush(Colors.White), StrokeThickness = 2.5, Opacity = 0 };
        Children.Add(_bolt);

        for (int i = 0; i < 2; i++)
        {
            // idx spans 2 to Count−3. With 20 points, Rand.Next(16) gives idx from 2 to 17, which
            // keeps branches off the first two and last two vertices.
            int idx = 2 + Rand.Next(Math.Max(1, pts.Count - 4));
            var bp = new PointCollection();
            bp.Add(pts[idx]);
            double bx = pts[idx].X, by = pts[idx].Y;
            for (int s = 0; s < 3; s++)
            {
                bx += (Rand.NextDouble() < 0.5 ? -1 : 1) * (8.0 + Rand.NextDouble() * 12.0);
                by += 8.0 + Rand.NextDouble() * 12.0;
                bp.Add(new Point(bx, by));
            }
            var br = new Polyline
            {
                Points = bp,
                Stroke = GetSolidBrush(Color.FromArgb(208, 255, 233, 192)),
                StrokeThickness = 1.3, Opacity = 0
            };
            Children.Add(br);
            _branches.Add(br);
        }

        _flash = new Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Color.FromArgb(255, 255, 246, 224)), Opacity = 0 };
        Children.Add(_flash);

        var stops = new GradientStopCollection
        {
            new GradientStop(Color.FromArgb(0, BrightGold.R, BrightGold.G, BrightGold.B), 0.0),
            new GradientStop(Color.FromArgb(240, 255, 236, 196), 0.5),
            new GradientStop(Color.FromArgb(0, BrightGold.R, BrightGold.G, BrightGold.B), 1.0),
        };
        // No start or end point is set, so the brush uses WPF's default diagonal axis. The seam is
        // therefore transparent at two opposite corners and brightest midway between them.
        var grad = new LinearGradientBrush(stops);
        grad.Freeze();
        _seam = new Rectangle { Width = 6, Height = h, Fill = grad, Opacity = 0 };
        Children.Add(_seam);
    }

    protected override void StepFrame(double t, double dt)
    {
        if (t < StrikeMs)
        {
            // && binds tighter than ||, so the faint 0.45 pre-flickers fall in three windows:
            // 130–165ms, 300–342ms and 430–452ms.
            bool on = (t > 130) && (t < 165) || (t > 300) && (t < 342) || (t > 430) && (t < 452);
            _bolt.Opacity = on ? 0.45 : 0;
        }
        else if (t < StrikeMs + BoltVisibleMs)
        {
            double lt = t - StrikeMs;
            // The full strike runs for 120ms from 520ms and fades linearly, with a short dip to
            // 35% between 38 and 55ms in. The branches follow at 80% of the bolt's opacity.
            double fl = (lt > 38 && lt < 55) ? 0.35 : 1.0;
            double env = Math.Max(0, 1.0 - lt / BoltVisibleMs);
            _bolt.Opacity = fl * env;
            foreach (var br in _branches) br.Opacity = fl * 0.80 * env;
        }
        else
        {
            _bolt.Opacity = 0;
            foreach (var br in _branches) br.Opacity = 0;
        }

        // The flash peaks at 0.8 at the strike and decays over 130ms. A weaker 0.45 flash then
        // decays over 90ms from RevealStartMs.
        if (t >= StrikeMs && t < StrikeMs + FlashMs)
            _flash.Opacity = Math.Max(0, 0.8 * (1.0 - (t - StrikeMs) / FlashMs));
        else if (t >= RevealStartMs && t < RevealStartMs + ReFlashMs)
            _flash.Opacity = Math.Max(0, 0.45 * (1.0 - (t - RevealStartMs) / ReFlashMs));
        else
            _flash.Opacity = 0;

        double rt = t - RevealStartMs;
        if (rt >= 0)
        {
            // The seam widens from 6 to 20px over 320ms, centred on _boltX, and then fades over
            // 500ms. At rt=160 it is 13px wide at opacity 0.95; at rt=570 it is 20px wide at
            // 0.475.
            double grow = Math.Min(1.0, rt / SeamGrowMs);
            double sw = 6.0 + grow * (SeamMaxW - 6.0);
            _seam.Width = sw;
            Canvas.SetLeft(_seam, _boltX - sw / 2);
            Canvas.SetTop(_seam, 0);
            double fade = rt <= SeamGrowMs ? 1.0 : Math.Max(0.0, 1.0 - (rt - SeamGrowMs) / SeamFadeMs);
            _seam.Opacity = 0.95 * fade;
        }
    }
}
