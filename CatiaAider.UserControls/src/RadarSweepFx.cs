using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace CatiaAider.UserControls;

/// <summary>
/// A rotating sweep line with a two-wedge trail circles the center over two
/// laps: the first lap eases in and out, the second accelerates. Three
/// scattered "blips" (bright dots) light up as the sweep crosses them and
/// then fade. At the reveal a cream full-screen flash cuts in while the
/// sweep, core and trail fade out.
/// </summary>
public class RadarSweepFx : OpeningFxBase
{
    /// <summary>
    /// The cumulative angle reaches 2π at t=620 and 4π at t=1200 (TotalMs), then holds at 4π.
    /// </summary>
    private const double Lap1Ms = 620; // first lap eases in and out over these ms
    private const double TotalMs = 1200; // end of the accelerating second lap
    private const double WedgeDeg = 42; // wide trail wedge behind the sweep line
    private const double FlashMs = 120; // cream cut flash at the reveal
    private const double FadeOutMs = 260;
    private const int BlipCount = 3;

    /// <summary>
    /// Matches TotalMs, so the flash and fade-out begin as the second lap ends.
    /// </summary>
    protected override int RevealStartMs => 1200;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.RadialIris;

    private readonly List<Rectangle> _blips = new();
    private readonly List<double> _blipAng = new();
    private readonly List<bool> _blipHit = new();

    private Line _sweep = null!;
    private Polygon _wedgeWide = null!;
    private Polygon _wedgeNarrow = null!;
    private Ellipse _core = null!;
    private Rectangle _flash = null!;

    /// <summary>
    /// Starts at 0, which is what SweepAngle returns for any t at or below 0.
    /// </summary>
    private double _prevAng;
    private bool _fired;

    protected override void Setup(double w, double h)
    {
        _core = new Ellipse { Width = 12, Height = 12, Fill = GetGlowBrush(BrightGold) };
        Canvas.SetLeft(_core, w / 2 - 6);
        Canvas.SetTop(_core, h / 2 - 6);
        Children.Add(_core);

        _wedgeWide = new Polygon { Fill = GetSolidBrush(Color.FromArgb(38, Amber.R, Amber.G, Amber.B)) };
        _wedgeNarrow = new Polygon { Fill = GetSolidBrush(Color.FromArgb(64, BrightGold.R, BrightGold.G, BrightGold.B)) };
        // Half the diagonal, so the sweep reaches every corner; 1600x900 gives about 918 px.
        var reach = Math.Sqrt(w * w + h * h) / 2;
        _sweep = new Line
        {
            X1 = w / 2, Y1 = h / 2,
            Stroke = GetSolidBrush(Cream), StrokeThickness = 1.6
        };
        Children.Add(_wedgeWide);
        Children.Add(_wedgeNarrow);
        Children.Add(_sweep);

        for (var i = 0; i < BlipCount; i++)
        {
            var r = MakeRect(5, GetGlowBrush(BrightGold), 0);
            var ang = Rand.NextDouble() * Math.PI * 2;
            // Blips sit between 30% and 90% of reach; their vertical offset is scaled by 0.9.
            var dist = reach * (0.3 + Rand.NextDouble() * 0.6);
            Canvas.SetLeft(r, w / 2 + Math.Cos(ang) * dist - 2.5);
            Canvas.SetTop(r, h / 2 + Math.Sin(ang) * dist * 0.9 - 2.5);
            _blips.Add(r);
            _blipAng.Add(ang);
            _blipHit.Add(false);
        }

        // Added last so it draws over every other child.
        _flash = new Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Cream), Opacity = 0 };
        Children.Add(_flash);
    }

    /// <summary>Sweep position in radians for a given effect time. Two
    /// segments joined at t=Lap1Ms, so visited angles are always monotonic —
    /// no wrap confusion.</summary>
    private static double SweepAngle(double t)
    {
        // First lap is an ease-in-out quadratic over 0 to 2π, so t=310 gives π. Both segments give
        // 2π at Lap1Ms, so the angle never jumps there.
        if (t <= Lap1Ms)
        {
            var u = Math.Max(0, t) / Lap1Ms;
            var e = u < 0.5 ? 2 * u * u : 1 - Math.Pow(-2 * u + 2, 2) / 2;
            return e * 2 * Math.PI;
        }
        var v = Math.Min(1.0, (t - Lap1Ms) / (TotalMs - Lap1Ms));
        return 2 * Math.PI + v * v * (2 * Math.PI);
    }

    private static bool AngCrossed(double prev, double curr, double target)
    {
        // Normalizes into [0, 2π). The arc tested is (prev, curr], and it wraps through 0 when
        // curr is below prev: 350° to 10° catches 5°. Assumes each frame advances less than a full
        // turn.
        Normalize(ref prev);
        Normalize(ref curr);
        Normalize(ref target);
        if (curr >= prev) return target > prev && target <= curr;
        return target > prev || target <= curr;

        static void Normalize(ref double a) => a = (a % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
    }

    private void FillWedge(Polygon poly, double cx, double cy, double ang, double span, double radius)
    {
        // Fans out from the center through 7 rim points stepping back by span, so the trail sits
        // behind the rising sweep angle.
        var pts = new PointCollection { new(cx, cy) };
        const int seg = 6;
        for (var i = 0; i <= seg; i++)
        {
            var a = ang - span * i / seg;
            pts.Add(new(cx + Math.Cos(a) * radius, cy + Math.Sin(a) * radius));
        }
        poly.Points = pts;
    }

    protected override void StepFrame(double t, double dt)
    {
        var cx = AreaW / 2;
        var cy = AreaH / 2;
        var reach = Math.Sqrt(AreaW * AreaW + AreaH * AreaH) / 2;

        var ang = SweepAngle(t);

        for (var i = 0; i < _blips.Count; i++)
        {
            // The hit flag keeps each blip to one lighting across both laps.
            if (!_blipHit[i] && AngCrossed(_prevAng, ang, _blipAng[i]))
            {
                _blipHit[i] = true;
                _blips[i].Opacity = 1;
            }
            if (_blipHit[i])
                _blips[i].Opacity *= Math.Pow(0.5, dt / 0.3);
        }

        // Updated after the blip test so the next frame checks only the arc covered since this
        // one.
        _prevAng = ang;

        var ex = cx + Math.Cos(ang) * reach;
        var ey = cy + Math.Sin(ang) * reach;
        _sweep.X2 = ex;
        _sweep.Y2 = ey;
        FillWedge(_wedgeWide, cx, cy, ang, WedgeDeg * Math.PI / 180, reach);
        // The narrow wedge spans 0.45 × 42 = 18.9°.
        FillWedge(_wedgeNarrow, cx, cy, ang, WedgeDeg * 0.45 * Math.PI / 180, reach);

        if (!_fired && t >= RevealStartMs)
        {
            _fired = true;
            _flash.Opacity = 0.6;
        }

        if (_fired)
        {
            var ff = t - RevealStartMs;
            // The flash fades from 0.6 to 0 over 120 ms and the rest over 260 ms. At 60 ms the
            // flash is 0.3 and the others are about 0.77.
            _flash.Opacity = Math.Max(0, 0.6 * (1 - ff / FlashMs));
            var o = Math.Max(0, 1 - ff / FadeOutMs);
            _sweep.Opacity = o;
            _core.Opacity = o;
            _wedgeWide.Opacity = o;
            _wedgeNarrow.Opacity = o;
        }
    }
}
