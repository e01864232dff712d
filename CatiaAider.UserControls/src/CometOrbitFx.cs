/*
 * Animates a glowing head that circles an ellipse inset from the area's edges, accelerating
 * through two turns over OrbitMs, then spirals into the centre over SpiralInMs. A fading trail
 * follows its recent positions. At RevealStartMs it bursts into 22 dots that fly outward under
 * drag and fade, under a brief cream flash over the whole area. _burstFired switches StepFrame
 * from the orbit phase to the burst phase. _dots and _dotVel hold each dot and its velocity at the
 * same index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CatiaAider.UserControls;

namespace CatiaAider.UserControls;

public class CometOrbitFx : OpeningFxBase
{
    private const double OrbitMs  = 1000;
    private const double SpiralInMs = 200;
    private const double FlashMs  = 140;
    private const int    BurstDots = 22;
    private const int    TrailLen  = 16;
    private const double DotFadeMs = 620;

    private readonly List<Rectangle> _trail = new();
    /// <summary>
    /// Most recent head positions as {x, y}, capped at TrailLen, with the newest at the end.
    /// </summary>
    private readonly Queue<double[]> _history = new();
    private readonly List<Rectangle> _dots = new();
    private readonly List<double[]> _dotVel = new();
    private Ellipse _head = null!;
    private Rectangle _flash = null!;
    private bool _burstFired;

    protected override int RevealStartMs => 1200;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.RadialIris;

    protected override void Setup(double w, double h)
    {
        _head = new Ellipse { Width = 14, Height = 14, Fill = GetGlowBrush(Colors.White) };
        Children.Add(_head);

        for (int i = 0; i < TrailLen; i++)
        {
            _trail.Add(MakeRect(Math.Max(3, 9 - i * 0.45),
                GetGlowBrush(i < 4 ? BrightGold : Amber), 0));
        }

        _flash = new Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Cream), Opacity = 0 };
        Children.Add(_flash);
    }

    protected override void StepFrame(double t, double dt)
    {
        double cx = AreaW / 2, cy = AreaH / 2;
        double rx = AreaW / 2 - 26, ry = AreaH / 2 - 22;

        if (!_burstFired)
        {
            double e, radius;
            if (t < OrbitMs)
            {
                double p = t / OrbitMs;
                // e = p² makes the head accelerate, and as e runs from 0 to 1 the angle covers two
                // full turns.
                e = p * p;
                radius = 1;
            }
            else
            {
                double spiral = Math.Min(1, (t - OrbitMs) / SpiralInMs);
                // The spiral adds 0.7 of a turn while the radius shrinks as 1 - spiral². It
                // reaches the centre at 1200 ms, which equals RevealStartMs.
                e = 1 + spiral * 0.35;
                radius = 1 - spiral * spiral;
            }
            double ang = e * 4 * Math.PI;
            double x = cx + Math.Cos(ang) * rx * radius;
            double y = cy + Math.Sin(ang) * ry * radius;

            _history.Enqueue(new[] { x, y });
            while (_history.Count > TrailLen) _history.Dequeue();

            Canvas.SetLeft(_head, x - 7);
            Canvas.SetTop(_head, y - 7);

            var hist = _history.ToArray();
            for (int i = 0; i < _trail.Count; i++)
            {
                // Trail dot i shows the position i frames back, and dots without history yet stay
                // hidden. Opacity falls from 0.8 for the newest to 0.4 at i = 8.
                int hi = hist.Length - 1 - i;
                if (hi < 0) { _trail[i].Opacity = 0; continue; }
                Canvas.SetLeft(_trail[i], hist[hi][0] - _trail[i].Width / 2);
                Canvas.SetTop(_trail[i], hist[hi][1] - _trail[i].Height / 2);
                _trail[i].Opacity = (1 - i / (double)TrailLen) * 0.8;
            }

            // burst once the spiral-in completes
            if (t >= RevealStartMs)
            {
                _burstFired = true;
                _head.Visibility = Visibility.Collapsed;
                foreach (var r in _trail) r.Opacity = 0;
                for (int i = 0; i < BurstDots; i++)
                {
                    double ba = Rand.NextDouble() * Math.PI * 2;
                    // Each dot gets a random direction and a speed of 300 to 600 per unit of dt.
                    double bs = 300 + Rand.NextDouble() * 300;
                    var d = MakeRect(3 + Rand.NextDouble() * 4,
                        GetGlowBrush(Rand.NextDouble() < 0.7 ? BrightGold : Cream), 1);
                    Canvas.SetLeft(d, cx); Canvas.SetTop(d, cy);
                    _dots.Add(d);
                    _dotVel.Add(new[] { Math.Cos(ba) * bs, Math.Sin(ba) * bs });
                }
            }
        }
        else
        {
            double fa = t - RevealStartMs;
            _flash.Opacity = Math.Max(0, 0.7 * (1 - fa / FlashMs));
            // Iterates backwards so RemoveAt on both parallel lists keeps the remaining indices
            // aligned.
            for (int i = _dots.Count - 1; i >= 0; i--)
            {
                // Speed halves every 0.35 of dt, so the slowdown does not depend on frame rate.
                double drag = Math.Pow(0.5, dt / 0.35);
                _dotVel[i][0] *= drag; _dotVel[i][1] *= drag;
                Canvas.SetLeft(_dots[i], Canvas.GetLeft(_dots[i]) + _dotVel[i][0] * dt);
                Canvas.SetTop(_dots[i], Canvas.GetTop(_dots[i]) + _dotVel[i][1] * dt);
                // All dots fade together over DotFadeMs after the burst and are removed once
                // invisible.
                _dots[i].Opacity = Math.Max(0, 1 - fa / DotFadeMs);
                if (_dots[i].Opacity <= 0)
                {
                    _dots[i].Visibility = Visibility.Collapsed;
                    _dots.RemoveAt(i);
                    _dotVel.RemoveAt(i);
                }
            }
        }
    }

    protected override void OnFinish()
    {
        _history.Clear();
        _dots.Clear();
        _dotVel.Clear();
    }
}
