/*
 * Plays a meteor shower over the canvas. Streaks fall from above the top edge; each one that
 * reaches the ground line hides itself, adds to the line's brightness and, before the burst,
 * throws one or two sparks. At RevealStartMs a single burst of rising sparks is spawned across the
 * whole width, a cream flash fades out and the ground line dims. The base class calls Setup once
 * and then StepFrame every frame, and all sparks share one gravity step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using WpfShapes = System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// 开场遮罩特效 D：太空流星雨 —— 流星划落，落地溅起光点并点亮地平线，随后金色火花整体上扬，伴随一次闪光。
/// </summary>
public class MeteorRainFx : OpeningFxBase
{
    private const int StreakCount = 70;
    /// <summary>
    /// Each streak waits a random 0 to 520 ms after play starts before it moves or becomes visible.
    /// </summary>
    private const double BirthSpreadMs = 520;
    private const double FlashMs = 160;
    private const int RiseCount = 40;
    /// <summary>
    /// Number of landings at which the ground line reaches full opacity; 13 landed streaks give 13
    /// / 26 = 0.5.
    /// </summary>
    private const double GroundLineFull = 26;

    private sealed class Falling
    {
        public WpfShapes.Rectangle Rect = null!;
        public double X, Y, Vy, Len, BirthMs;
        public bool Done;
    }

    private sealed class Spark
    {
        public WpfShapes.Rectangle Rect = null!;
        public double X, Y, Vx, Vy, LifeMs, AgeMs;
    }

    private readonly List<Falling> _streaks = new();
    private readonly List<Spark> _sparks = new();

    private WpfShapes.Rectangle _groundLine;
    private WpfShapes.Rectangle _flash;
    private double _groundY;
    private int _landedCount;
    private bool _burstFired;

    protected override int RevealStartMs => 1050;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.WipeBottomToTop;

    protected override void Setup(double w, double h)
    {
        // Streaks land and sparks spawn 14 px above the bottom edge, for example at y = 176 on the
        // 190 px fallback height.
        _groundY = h - 14;

        for (int i = 0; i < StreakCount; i++)
        {
            double len = 14 + Rand.NextDouble() * 18;
            // About 80% of streaks take one of the amber shades and the rest take cream or bright
            // gold, each pair split evenly.
            Color c = Rand.NextDouble() < 0.8
                ? (Rand.NextDouble() < 0.5 ? Amber : DeepAmber)
                : (Rand.NextDouble() < 0.5 ? Cream : BrightGold);

            WpfShapes.Rectangle r = new() { Width = 2.5, Height = len, Fill = GetGlowBrush(c), Opacity = 0 };
            Children.Add(r);

            _streaks.Add(new Falling
            {
                Rect = r,
                X = w * (0.05 + Rand.NextDouble() * 0.9),
                Y = -30 - Rand.NextDouble() * 60,
                Vy = 480 + Rand.NextDouble() * 360,
                Len = len,
                BirthMs = Rand.NextDouble() * BirthSpreadMs
            });
        }

        _groundLine = new WpfShapes.Rectangle { Width = w, Height = 3, Fill = GetGlowBrush(BrightGold), Opacity = 0 };
        Canvas.SetLeft(_groundLine, 0);
        Canvas.SetTop(_groundLine, _groundY);
        Children.Add(_groundLine);

        _flash = new WpfShapes.Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Cream), Opacity = 0 };
        Children.Add(_flash);
    }

    protected override void StepFrame(double t, double dt)
    {
        // Runs once, on the first frame at or after RevealStartMs, and spawns 40 sparks along the
        // ground with upward speeds of 240 to 560 px/s.
        if (!_burstFired && t >= RevealStartMs)
        {
            _burstFired = true;
            for (int i = 0; i < RiseCount; i++)
                _sparks.Add(SpawnSpark(Rand.NextDouble() * AreaW, _groundY,
                    (Rand.NextDouble() * 2 - 1) * 80, -560 + Rand.NextDouble() * 320, 500 + Rand.NextDouble() * 350));
        }

        // Before the burst the line tracks landings; after it the same fraction fades linearly to
        // zero over 500 ms, so at t = 1300 a full line is at 0.5.
        double lineFrac = Math.Min(1, _landedCount / GroundLineFull);
        _groundLine.Opacity = _burstFired
            ? Math.Max(0, lineFrac * (1 - (t - RevealStartMs) / 500))
            : lineFrac;

        // The flash starts at 0.55 on the burst frame and reaches 0 after 160 ms, for example
        // 0.275 at t = 1130.
        _flash.Opacity = _burstFired ? Math.Max(0, 0.55 * (1 - (t - RevealStartMs) / FlashMs)) : 0;

        foreach (Falling streak in _streaks)
        {
            if (streak.Done) continue;
            // Milliseconds since this streak's birth; streaks that are not yet born keep their
            // initial opacity of 0 and do not move.
            double bt = t - streak.BirthMs;
            if (bt < 0) continue;

            // Vy is in px/s and dt in seconds, so a 600 px/s streak moves about 10 px per 16 ms
            // frame.
            streak.Y += streak.Vy * dt;
            Canvas.SetTop(streak.Rect, streak.Y);
            Canvas.SetLeft(streak.Rect, streak.X);
            // Fades in over 90 ms and is capped at 0.85, so a streak reaches full strength 76.5 ms
            // after birth.
            streak.Rect.Opacity = Math.Min(0.85, bt / 90.0);

            // Landing is tested at the streak's lower end (Y + Len), so a 20 px streak lands when
            // its top is 20 px above the ground.
            if (streak.Y + streak.Len >= _groundY)
            {
                streak.Done = true;
                streak.Rect.Visibility = System.Windows.Visibility.Collapsed;
                _landedCount++;

                if (!_burstFired)
                {
                    // Rand.Next(2) returns 0 or 1, so each landing before the burst spawns one or
                    // two sparks.
                    int burst = Rand.Next(2) + 1;
                    for (int k = 0; k < burst; k++)
                        _sparks.Add(SpawnSpark(streak.X, _groundY,
                            (Rand.NextDouble() * 2 - 1) * 160, -320 + Rand.NextDouble() * 200, 380 + Rand.NextDouble() * 240));
                }
            }
        }

        // Gravity in px/s² pulls sparks down; a burst spark launched at -400 px/s peaks about 129
        // px up after about 0.65 s.
        const double gravity = 620;
        // Walks backwards so that RemoveAt does not skip the spark that follows a removed one.
        for (int i = _sparks.Count - 1; i >= 0; i--)
        {
            Spark s = _sparks[i];
            s.AgeMs += dt * 1000;
            if (s.AgeMs >= s.LifeMs)
            {
                s.Rect.Visibility = System.Windows.Visibility.Collapsed;
                _sparks.RemoveAt(i);
                continue;
            }
            s.Vy += gravity * dt;
            s.X += s.Vx * dt;
            s.Y += s.Vy * dt;
            Canvas.SetLeft(s.Rect, s.X);
            Canvas.SetTop(s.Rect, s.Y);
            // Opacity falls linearly with age, so a 600 ms spark is at half opacity when it is 300
            // ms old.
            s.Rect.Opacity = Math.Max(0, 1 - s.AgeMs / s.LifeMs);
        }
    }

    private Spark SpawnSpark(double x, double y, double vx, double vy, double lifeMs)
    {
        // MakeRect adds the square to this canvas, so the spark is drawn from the frame it is
        // spawned on.
        WpfShapes.Rectangle r = MakeRect(3 + Rand.NextDouble() * 3,
            GetGlowBrush(Rand.NextDouble() < 0.7 ? BrightGold : Cream));
        Canvas.SetLeft(r, x);
        Canvas.SetTop(r, y);
        return new Spark { Rect = r, X = x, Y = y, Vx = vx, Vy = vy, LifeMs = lifeMs };
    }

    protected override void OnFinish()
    {
        // Finish has already removed the shapes from the canvas; this drops the lists' references
        // to them.
        _streaks.Clear();
        _sparks.Clear();
    }
}
