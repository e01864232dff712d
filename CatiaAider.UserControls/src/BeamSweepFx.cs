/*
 * Plays a two-phase opening effect on the inherited canvas. First, a flickering gold bar charges
 * at the left edge until RevealStartMs. Then a bright beam sweeps left to right with an ease-out
 * over RevealMs, leaving a faint amber trail that fades afterwards while a white flash marks the
 * right edge. Setup builds the four rectangles once, and StepFrame re-places and re-fades them
 * from the elapsed time t alone, so Setup must run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CatiaAider.UserControls;

namespace CatiaAider.UserControls;

public class BeamSweepFx : OpeningFxBase
{
    private const double ChargeMs   = 1100;
    private const double BeamWidth  = 26;
    private const double TrailFadeMs = 260;
    private const double EdgeFlashMs = 220;

    private Rectangle _charge = null!, _beam = null!, _trail = null!, _edgeFlash = null!;

    protected override int RevealStartMs => 1100;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.WipeLeftToRight;

    protected override void Setup(double w, double h)
    {
        _charge = new Rectangle { Width = 3, Height = h, Fill = GetGlowBrush(BrightGold), Opacity = 0 };
        Canvas.SetLeft(_charge, 0);
        Children.Add(_charge);

        var stops = new GradientStopCollection
        {
            new(Color.FromArgb(0, BrightGold.R, BrightGold.G, BrightGold.B), 0),
            new(Color.FromArgb(0xE0, Amber.R, Amber.G, Amber.B), 0.30),
            new(Colors.White, 0.50),
            new(Color.FromArgb(0xE0, Amber.R, Amber.G, Amber.B), 0.70),
            new(Color.FromArgb(0, BrightGold.R, BrightGold.G, BrightGold.B), 1.00),
        };
        var lgb = new LinearGradientBrush(stops);
        lgb.Freeze();
        _beam = new Rectangle { Width = BeamWidth, Height = h, Fill = lgb, Opacity = 0 };
        Children.Add(_beam);

        _trail = new Rectangle { Width = 0, Height = h, Fill = GetSolidBrush(Color.FromArgb(0x22, Amber.R, Amber.G, Amber.B)) };
        Canvas.SetLeft(_trail, 0);
        Children.Add(_trail);

        _edgeFlash = new Rectangle { Width = 8, Height = h, Fill = GetGlowBrush(Colors.White), Opacity = 0 };
        Children.Add(_edgeFlash);
    }

    protected override void StepFrame(double t, double dt)
    {
        double w = AreaW;

        if (t < RevealStartMs)
        {
            // grow rises linearly and nears 1 at the phase switch because ChargeMs equals
            // RevealStartMs. flicker stays between 0.5 and 1, so the bar pulses while it
            // brightens.
            double grow = t / ChargeMs;
            double flicker = 0.75 + 0.25 * Math.Sin(t * 0.09) * Math.Sin(t * 0.023 + 1.7);
            _charge.Opacity = grow * flicker;
            _charge.Width = 2.5 + 1.5 * Math.Abs(Math.Sin(t * 0.05));
            return;
        }

        double sweep = Math.Min(1, (t - RevealStartMs) / RevealMs);
        // Cubic ease-out: at sweep 0.5 the beam is already at 0.875 of the width, then it slows
        // into the right edge.
        double x = (1 - Math.Pow(1 - sweep, 3)) * w;

        _charge.Opacity = 0;
        _beam.Opacity = sweep < 1 ? 1 : 0;
        Canvas.SetLeft(_beam, x - BeamWidth / 2);
        Canvas.SetTop(_beam, 0);

        // The trail ends at the beam's left edge. Math.Max keeps the width non-negative while x is
        // still within half a beam of the left side.
        _trail.Width = Math.Max(0, x - BeamWidth / 2);
        // Once the sweep ends, the trail fades linearly. For example, 130 ms after the end it is
        // at 0.5, and from TrailFadeMs onward it stays at 0.
        _trail.Opacity = sweep < 1 ? 1 : Math.Max(0, 1 - (t - RevealStartMs - RevealMs) / TrailFadeMs);

        double flashAge = t - RevealStartMs - RevealMs;
        bool flashing = sweep >= 1 && flashAge < EdgeFlashMs;
        // The flash starts at 0.95 and falls to 0 over EdgeFlashMs, pinned flush to the right
        // edge.
        _edgeFlash.Opacity = flashing ? Math.Max(0, 0.95 * (1 - flashAge / EdgeFlashMs)) : 0;
        if (flashing)
        {
            Canvas.SetLeft(_edgeFlash, w - _edgeFlash.Width);
            Canvas.SetTop(_edgeFlash, 0);
        }
    }
}
