/*
 * Draws 220 glowing dots that spiral into a central core, then bursts outward at RevealStartMs.
 * Each dot starts after a random delay of up to 160ms and takes 620–1000ms to reach the centre on
 * a quadratic ease. Dots that arrive are hidden and counted, and that count grows the core. The
 * _boom flag splits StepFrame into a collapse phase and an explosion phase. The explosion phase
 * runs a cream flash, a white flare ring and a fresh set of 30 burst dots, and fades the dots
 * still in flight outward.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// Gravity Collapse（引力坍缩爆井）
/// 散落光点螺旋内收，越转越快压成燃烧的金核；金核闪爆往外放射光点与光圈；
/// Cream 快闪 110ms。
/// </summary>
public class GravityCollapseFx : OpeningFxBase
{
    const int ParticleCount = 220;
    const double BirthSpreadMs = 160.0;
    const double CollapseMinMs = 620.0, CollapseVarMs = 380.0;
    const double RadiusMin = 26.0, RadiusMax = 170.0;
    const double SwirlMin = 1.2, SwirlMax = 2.3;
    const double SquashY = 0.78;

    const double FlashMs = 110.0, BoomFadeMs = 450.0, FlareMs = 280.0;
    const int BurstCount = 30;

    protected override int RevealStartMs => 1150;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.RadialIris;

    readonly List<P> _ps = new();
    readonly List<Rectangle> _burst = new();
    readonly List<double[]> _burstVel = new();
    Ellipse _core = null!;
    Ellipse _flare = null!;
    Rectangle _flash = null!;
    int _arrivedCount;
    bool _boom;
    sealed class P
    {
        public Rectangle Rect = null!;
        public double R0, Ang0, Swirl, BirthMs, DurMs;
        public double X, Y, Vx, Vy;
        public bool Arrived, Booming;
    }

    protected override void Setup(double w, double h)
    {
        // R0 tops out at the smaller of 170 and half the shorter side minus 8. For example, a
        // 300×400 area gives R0 in [26,142).
        double area = Math.Min(w, h);
        for (int i = 0; i < ParticleCount; i++)
        {
            // About three quarters of the dots take one of the three warm tones; the rest are
            // white or cream.
            Color c = Rand.NextDouble() < 0.75
                ? new[] { Amber, DeepAmber, WarmBrown }[Rand.Next(3)]
                : new[] { Colors.White, Cream }[Rand.Next(2)];
            var rect = MakeRect(2.0 + Rand.NextDouble() * 2.5, GetGlowBrush(c), 0);
            _ps.Add(new P
            {
                Rect = rect,
                R0 = RadiusMin + Rand.NextDouble() * (Math.Min(RadiusMax, area / 2.0 - 8.0) - RadiusMin),
                Ang0 = Rand.NextDouble() * Math.PI * 2.0,
                Swirl = SwirlMin + Rand.NextDouble() * (SwirlMax - SwirlMin),
                BirthMs = Rand.NextDouble() * BirthSpreadMs,
                DurMs = CollapseMinMs + Rand.NextDouble() * CollapseVarMs,
            });
        }

        _core = new Ellipse { Width = 10, Height = 10, Fill = GetGlowBrush(BrightGold) };
        Children.Add(_core);
        _flare = new Ellipse { Width = 0, Height = 0, Fill = GetGlowBrush(Colors.White), Opacity = 0 };
        Children.Add(_flare);
        _flash = new Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Cream), Opacity = 0 };
        Children.Add(_flash);
    }

    protected override void StepFrame(double t, double dt)
    {
        double cx = AreaW / 2.0, cy = AreaH / 2.0;
        if (!_boom)
        {
            foreach (var p in _ps)
            {
                if (p.Arrived) continue;
                double lt = t - p.BirthMs;
                if (lt < 0) { p.Rect.Opacity = 0; continue; }
                double tt = Math.Min(1.0, lt / p.DurMs);
                // Squaring tt makes the radius shrink from R0 to 0 while the angle advances Swirl
                // full turns, slowly at first and fastest at arrival. SquashY then flattens the
                // path into an ellipse.
                double ease = tt * tt;
                double rr = p.R0 * (1.0 - ease);
                double aa = p.Ang0 + p.Swirl * ease * Math.PI * 2.0;
                p.X = cx + Math.Cos(aa) * rr;
                p.Y = cy + Math.Sin(aa) * rr * SquashY;
                Canvas.SetLeft(p.Rect, p.X - p.Rect.Width / 2);
                Canvas.SetTop(p.Rect, p.Y - p.Rect.Height / 2);
                // Opacity ramps in over the first 120ms of the dot's life, then scales from 0.55
                // to 1 as ease grows.
                p.Rect.Opacity = Math.Min(1.0, lt / 120.0) * (0.55 + 0.45 * ease);
                // An arrived dot is hidden and counted once. It is skipped after that and takes no
                // part in the boom.
                if (tt >= 1.0)
                {
                    p.Arrived = true;
                    p.Rect.Visibility = Visibility.Hidden;
                    _arrivedCount++;
                }
            }
            // Core size and brightness track the share of dots that have arrived. With 110 of 220
            // arrived, accum is 0.5, giving radius 12.5 and opacity 0.775.
            double accum = Math.Min(1.0, _arrivedCount / (ParticleCount * 1.0));
            double coreR = 5.0 + accum * 15.0;
            _core.Width = _core.Height = coreR * 2;
            Canvas.SetLeft(_core, cx - coreR);
            Canvas.SetTop(_core, cy - coreR);
            _core.Opacity = 0.55 + accum * 0.45;

            // This block runs once, because it sets _boom. Start delays of up to 160ms plus
            // durations of up to 1000ms can end past 1150ms, so some dots may still be spiralling
            // here. Those dots are launched outward from where they are, at speeds from 380 to 760
            // along the ray from the centre.
            if (t >= RevealStartMs)
            {
                _boom = true;
                _core.Visibility = Visibility.Hidden;
                foreach (var p in _ps)
                {
                    if (p.Arrived) continue;
                    p.Booming = true;
                    double dx = p.X - cx, dy = p.Y - cy;
                    // Clamping dist to 1 avoids dividing by zero for a dot sitting on the centre.
                    double dist = Math.Max(1.0, Math.Sqrt(dx * dx + dy * dy));
                    double sp = CollapseVarMs + Rand.NextDouble() * CollapseVarMs;
                    p.Vx = dx / dist * sp;
                    p.Vy = dy / dist * sp;
                }
                // The burst rectangles and their velocity pairs live in two parallel lists that
                // share one index.
                for (int i = 0; i < BurstCount; i++)
                {
                    double angB = Rand.NextDouble() * Math.PI * 2.0;
                    double spB = CollapseVarMs + Rand.NextDouble() * CollapseVarMs;
                    var rect = MakeRect(3.0 + Rand.NextDouble() * 4.0,
                        GetGlowBrush(Rand.NextDouble() < 0.7 ? BrightGold : Colors.White), 1);
                    Canvas.SetLeft(rect, cx);
                    Canvas.SetTop(rect, cy);
                    _burst.Add(rect);
                    _burstVel.Add(new[] { Math.Cos(angB) * spB, Math.Sin(angB) * spB });
                }
                double br = 22.0;
                _flare.Width = _flare.Height = br * 2;
                Canvas.SetLeft(_flare, cx - br);
                Canvas.SetTop(_flare, cy - br);
            }
        }
        else
        {
            double lt = t - RevealStartMs;
            // The flash falls from 0.85 to 0 over 110ms. The flare radius grows from 22 to 46
            // while its opacity fades from 0.9 over 280ms; at lt=140 the radius is 34 and the
            // opacity 0.45.
            _flash.Opacity = Math.Max(0.0, 0.85 * (1.0 - lt / FlashMs));
            double gr = Math.Min(1.0, lt / FlareMs);
            double br = 22.0 + gr * 24.0;
            _flare.Width = _flare.Height = br * 2;
            Canvas.SetLeft(_flare, cx - br);
            Canvas.SetTop(_flare, cy - br);
            _flare.Opacity = Math.Max(0.0, 0.9 * (1.0 - gr));

            foreach (var p in _ps)
            {
                if (!p.Booming) continue;
                p.X += p.Vx * dt;
                p.Y += p.Vy * dt;
                Canvas.SetLeft(p.Rect, p.X - p.Rect.Width / 2);
                Canvas.SetTop(p.Rect, p.Y - p.Rect.Height / 2);
                p.Rect.Opacity = Math.Max(0.0, 1.0 - lt / BoomFadeMs);
                if (p.Rect.Opacity <= 0) p.Rect.Visibility = Visibility.Hidden;
            }
            // Iterating backward lets RemoveAt drop a finished burst rectangle and its matching
            // velocity without skipping an entry.
            for (int i = _burst.Count - 1; i >= 0; i--)
            {
                // Velocity halves every 0.35 units of dt, whatever the frame spacing.
                double d = Math.Pow(0.5, dt / 0.35);
                _burstVel[i][0] *= d; _burstVel[i][1] *= d;
                Canvas.SetLeft(_burst[i], Canvas.GetLeft(_burst[i]) + _burstVel[i][0] * dt);
                Canvas.SetTop(_burst[i], Canvas.GetTop(_burst[i]) + _burstVel[i][1] * dt);
                _burst[i].Opacity = Math.Max(0.0, 1.0 - lt / BoomFadeMs);
                if (_burst[i].Opacity <= 0)
                {
                    _burst[i].Visibility = Visibility.Hidden;
                    _burst.RemoveAt(i); _burstVel.RemoveAt(i);
                }
            }
        }
    }

    protected override void OnFinish()
    {
        _ps.Clear(); _burst.Clear(); _burstVel.Clear();
    }
}
