using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// A glowing core swells with a decaying bump at three pulse times. When the
/// reveal starts, three rings expand outward one after another, and a burst
/// of dots is thrown from the center in random directions, slowing down as
/// they fade out.
/// </summary>
public class ShockwaveRingsFx : OpeningFxBase
{
    private static readonly double[] PulseTimes = { 300, 640, 930 }; // ms, core pulse times
    private const double RingGapMs = 95;  // stagger between consecutive ring starts
    private const double RingLifeMs = 620; // each ring's own expand+fade life
    private const int BurstDots = 26;       // dots thrown in the burst
    private const double DotFadeMs = 650;   // each dot blinks out within this

    protected override int RevealStartMs => 1150;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.RadialIris;

    private readonly List<Ellipse> _rings = new();
    private readonly List<Rectangle> _dots = new();
    private readonly List<double[]> _dotVel = new();
    private Ellipse _core = null!;
    private bool _burstFired;

    protected override void Setup(double w, double h)
    {
        var cx = w / 2;
        var cy = h / 2;

        _core = new Ellipse { Width = 18, Height = 18, Fill = GetGlowBrush(BrightGold) };
        Canvas.SetLeft(_core, cx - 9);
        Canvas.SetTop(_core, cy - 9);
        Children.Add(_core);

        // Three rings with strokes of 4, 3 and 2 px, hidden until the reveal.
        for (var i = 0; i < 3; i++)
        {
            var r = new Ellipse
            {
                Width = 0,
                Height = 0,
                Stroke = GetSolidBrush(i == 0 ? BrightGold : i == 1 ? Amber : Cream),
                StrokeThickness = 4 - i,
                Opacity = 0
            };
            Children.Add(r);
            _rings.Add(r);
        }
    }

    protected override void StepFrame(double t, double dt)
    {
        var cx = AreaW / 2;
        var cy = AreaH / 2;

        // Core swells with a decaying bump at each pulse.
        var bump = 0.0;
        foreach (var pt in PulseTimes)
            if (t >= pt) bump += Math.Exp(-(t - pt) / 110);
        var coreR = 9 + bump * 7;
        _core.Width = _core.Height = coreR * 2;
        Canvas.SetLeft(_core, cx - coreR);
        Canvas.SetTop(_core, cy - coreR);
        // Base opacity is 0.55, capped at 1 once bump reaches 0.75.
        _core.Opacity = Math.Min(1, 0.55 + bump * 0.6);

        // The burst happens only once; each dot's top-left corner starts at the center.
        if (!_burstFired && t >= RevealStartMs)
        {
            _burstFired = true;
            for (var i = 0; i < BurstDots; i++)
            {
                var ang = Rand.NextDouble() * Math.PI * 2;
                var speed = 280 + Rand.NextDouble() * 260;
                var d = MakeRect(3 + Rand.NextDouble() * 3,
                    GetGlowBrush(Rand.NextDouble() < 0.75 ? Amber : Cream),
                    1.0);
                Canvas.SetLeft(d, cx);
                Canvas.SetTop(d, cy);
                _dots.Add(d);
                _dotVel.Add(new[] { Math.Cos(ang) * speed, Math.Sin(ang) * speed });
            }
        }

        // Half the diagonal plus 14 px, so a ring's edge passes the corners.
        var maxR = Math.Sqrt(AreaW * AreaW + AreaH * AreaH) / 2 + 14;
        for (var i = 0; i < _rings.Count; i++)
        {
            // The rings start at 1150, 1245 and 1340 ms.
            var rt = t - (RevealStartMs + i * RingGapMs);
            if (rt < 0) continue;
            var life = rt / RingLifeMs;
            if (life >= 1) { _rings[i].Opacity = 0; continue; }
            // Cubic ease-out: at half its life a ring is already 0.875 of maxR.
            var rr = maxR * (1 - Math.Pow(1 - life, 3));
            var ring = _rings[i];
            ring.Width = ring.Height = rr * 2;
            Canvas.SetLeft(ring, cx - rr);
            Canvas.SetTop(ring, cy - rr);
            ring.Opacity = 1 - life;
        }

        // Walked backwards because RemoveAt shifts later entries. _dots and _dotVel are parallel
        // lists and must lose the same index.
        for (var i = _dots.Count - 1; i >= 0; i--)
        {
            // Velocity halves every 0.4 of dt.
            var decay = Math.Pow(0.5, dt / 0.4);
            _dotVel[i][0] *= decay;
            _dotVel[i][1] *= decay;
            Canvas.SetLeft(_dots[i], Canvas.GetLeft(_dots[i]) + _dotVel[i][0] * dt);
            Canvas.SetTop(_dots[i], Canvas.GetTop(_dots[i]) + _dotVel[i][1] * dt);
            // The fade is timed from the reveal start, so all dots fade together and are removed
            // in the same frame, 650 ms later.
            _dots[i].Opacity = Math.Max(0, 1 - (t - RevealStartMs) / DotFadeMs);
            if (_dots[i].Opacity <= 0)
            {
                _dots[i].Visibility = Visibility.Collapsed;
                _dots.RemoveAt(i);
                _dotVel.RemoveAt(i);
            }
        }
    }

    protected override void OnFinish()
    {
        // Clear the dot pool so nothing lingers.
        _dots.Clear();
        _dotVel.Clear();
    }
}
