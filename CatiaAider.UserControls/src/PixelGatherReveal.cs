/*
 * Opening effect in which small glowing squares move from random spots, some just outside the
 * edges, into a tight cluster at the centre. They jitter and pulse there while charging, then
 * burst sideways and fade. Setup builds every particle once, and StepFrame advances each one by
 * phase using the elapsed time t, measured in milliseconds. It calls RequestFinish once every
 * particle is done, and OnFinish then drops the list. RevealStartMs and RevealMs place the base
 * reveal over the spread phase.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CatiaAider.UserControls;

public class PixelGatherReveal : OpeningFxBase
{
    /// <summary>
    /// Timeline in ms: each particle gathers for 900 ms after its own delay of up to 250 ms;
    /// charging lasts until 1150 ms, and the spread runs for 850 ms after that.
    /// </summary>
    private const int GatherMs = 900;
    private const int ChargeMs = 250;
    public const int SpreadMs = 850;
    private const int DelayMaxMs = 250;
    /// <summary>
    /// Fraction of the spread after which opacity falls linearly to zero.
    /// </summary>
    private const double FadeStart = 0.4;
    private const int FadeInMs = 120;
    private const double SpreadSpeedMin = 240, SpreadSpeedMax = 520;
    private const double SpreadDriftMax = 40, DampingHalfLife = 0.35;
    private const double TargetSigma = 14, JitterAmp = 2, BreathHz = 8;
    /// <summary>
    /// Particle count is w*h/150, clamped to 250..450: a 400×300 canvas gives 800, capped at 450,
    /// and 150×200 gives 200, raised to 250.
    /// </summary>
    private const double AreaPerParticle = 150;
    private const int ParticleMin = 250, ParticleMax = 450;

    private static readonly Color[] MainColors =
        { Amber, DeepAmber, WarmBrown };
    private static readonly Color[] HighlightColors =
        { Colors.White, Cream };
    private static readonly Color AccentColor = BrightGold;

    private readonly List<Particle> _particles = new();

    protected override int RevealStartMs => GatherMs + ChargeMs;
    public override int RevealMs => SpreadMs;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.CenterOut;

    protected override void Setup(double w, double h)
    {
        // 关掉裁剪，让飞出去的粒子自然掠出画布。
        ClipToBounds = false;
        // Particles are created once here and reused through every phase.
        int count = (int)Math.Clamp(w * h / AreaPerParticle, ParticleMin, ParticleMax);
        for (int i = 0; i < count; i++) _particles.Add(CreateParticle(w, h));
    }

    private Particle CreateParticle(double w, double h)
    {
        double startX, startY;
        // About 35% of particles start in a band outside a random edge, and the rest anywhere on
        // the canvas; the band depth is 10% of the width even for the top and bottom edges.
        if (Rand.NextDouble() < 0.35)
        {
            double band = w * 0.1;
            switch (Rand.Next(4))
            {
                case 0: startX = -Rand.NextDouble() * band; startY = Rand.NextDouble() * h; break;
                case 1: startX = w + Rand.NextDouble() * band; startY = Rand.NextDouble() * h; break;
                case 2: startX = Rand.NextDouble() * w; startY = -Rand.NextDouble() * band; break;
                default: startX = Rand.NextDouble() * w; startY = h + Rand.NextDouble() * band; break;
            }
        }
        else
        {
            startX = Rand.NextDouble() * w;
            startY = Rand.NextDouble() * h;
        }

        // Sizes range from 4 to 8 px; opacity starts at 0 and StepGatherOrCharge fades it in.
        double size = 4 + Rand.NextDouble() * 4;
        var rect = new Rectangle
        {
            Width = size,
            Height = size,
            Fill = GetGlowBrush(PickColor()),
            Opacity = 0,
        };
        Children.Add(rect);
        SetLeft(rect, startX);
        SetTop(rect, startY);

        return new Particle
        {
            Rect = rect,
            BaseOpacity = 0.45 + Rand.NextDouble() * 0.4,
            StartX = startX, StartY = startY,
            TargetX = w / 2 + Gauss() * TargetSigma,
            TargetY = h / 2 + Gauss() * TargetSigma,
            DelayMs = Rand.NextDouble() * DelayMaxMs,
            Seed = Rand.NextDouble() * Math.PI * 2,
            X = startX, Y = startY,
        };
    }

    private Color PickColor()
    {
        double roll = Rand.NextDouble();
        // Chooses a main colour 80% of the time, a highlight 15% and the accent 5%.
        if (roll < 0.8) return MainColors[Rand.Next(MainColors.Length)];
        if (roll < 0.95) return HighlightColors[Rand.Next(HighlightColors.Length)];
        return AccentColor;
    }

    protected override void StepFrame(double t, double dt)
    {
        double spreadStart = GatherMs + ChargeMs;
        // Per-frame factor that halves velocity every 0.35 s of dt: a dt of 0.016 gives about
        // 0.969.
        double damping = Math.Pow(0.5, dt / DampingHalfLife);

        // Any particle still in progress clears this flag, so finishing waits for every particle.
        bool allDone = true;
        foreach (Particle p in _particles)
        {
            if (p.Done) continue;

            // The phase follows global time: every particle switches to spread at 1150 ms whatever
            // its delay, and before its delay a particle stays invisible.
            if (t >= spreadStart) StepSpread(p, t, dt, damping, ref allDone);
            else if (t < p.DelayMs) allDone = false;
            else StepGatherOrCharge(p, t, ref allDone);
        }
        if (allDone) RequestFinish();
    }

    private void StepSpread(Particle p, double t, double dt, double damping, ref bool allDone)
    {
        // Velocity is chosen on the first spread frame: 240 to 520 px/s to the left or right, with
        // vertical drift within ±40.
        if (!p.SpreadInit)
        {
            p.SpreadInit = true;
            double speed = SpreadSpeedMin + Rand.NextDouble() * (SpreadSpeedMax - SpreadSpeedMin);
            p.Vx = (Rand.NextDouble() < 0.5 ? -1 : 1) * speed;
            p.Vy = -SpreadDriftMax + Rand.NextDouble() * SpreadDriftMax * 2;
        }

        // Spread progress that runs from 0 to 1.
        double u = (t - (GatherMs + ChargeMs)) / SpreadMs;
        p.Vx *= damping;
        p.Vy *= damping;
        p.X += p.Vx * dt;
        p.Y += p.Vy * dt;
        SetLeft(p.Rect, p.X);
        SetTop(p.Rect, p.Y);

        // At u 0.7, fade is 1 - 0.3/0.6, which is 0.5.
        double fade = u <= FadeStart ? 1 : Math.Max(0, 1 - (u - FadeStart) / (1 - FadeStart));
        p.Rect.Opacity = p.BaseOpacity * fade;

        // The 60 px margin lets particles travel visibly past the unclipped canvas before they are
        // retired.
        bool offScreen = p.X < -60 || p.X > AreaW + 60 || p.Y < -60 || p.Y > AreaH + 60;
        if (u >= 1 || p.Rect.Opacity <= 0 || offScreen) CompleteParticle(p);
        else allDone = false;
    }

    private void StepGatherOrCharge(Particle p, double t, ref bool allDone)
    {
        // Time since this particle's own start, not since the effect began.
        double el = t - p.DelayMs;
        allDone = false;
        // Fades in over 120 ms; during the charge phase the pulse below replaces this value.
        p.Rect.Opacity = p.BaseOpacity * Math.Min(1, el / FadeInMs);

        if (el < GatherMs)
        {
            double f = el / GatherMs;
            // Cubic ease-in: at half the gather time a particle has covered only 12.5% of the way.
            double e = f * f * f;
            p.X = p.StartX + (p.TargetX - p.StartX) * e;
            p.Y = p.StartY + (p.TargetY - p.StartY) * e;
        }
        else
        {
            // Charge phase: a wobble of ±2 px around the target, phase-shifted by each particle's
            // seed.
            p.X = p.TargetX + Math.Sin(el * 0.045 + p.Seed) * JitterAmp;
            p.Y = p.TargetY + Math.Cos(el * 0.043 + p.Seed * 1.7) * JitterAmp;
            // Opacity pulses between 0.7 and 1.0 of its base at 8 Hz, starting at the peak because
            // of the π/2 shift.
            double pulse = 0.85 + 0.15 * Math.Sin(el / 1000 * 2 * Math.PI * BreathHz + Math.PI / 2);
            p.Rect.Opacity = p.BaseOpacity * pulse;
        }

        SetLeft(p.Rect, p.X);
        SetTop(p.Rect, p.Y);
    }

    private void CompleteParticle(Particle p)
    {
        p.Done = true;
        // Hidden rather than removed from Children.
        p.Rect.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Only the particle list is cleared here.
    /// </summary>
    protected override void OnFinish() => _particles.Clear();

    private sealed class Particle
    {
        public Rectangle Rect = null!;
        public double BaseOpacity, StartX, StartY, TargetX, TargetY;
        public double DelayMs, Seed, X, Y, Vx, Vy;
        public bool SpreadInit, Done;
    }
}
