using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace CatiaAider.UserControls;

/// <summary>
/// A grid of tiles stamps itself in, then the tiles launch outward from
/// screen center in a burst that spreads from the middle to the edges, each
/// spinning as it goes. A soft amber overlay pulse just before liftoff gives
/// it a beat. Tiles vary slightly in base opacity (0.28–0.55) and color
/// (mostly amber/deep-amber/warm-brown, some white/cream, a few bright-gold).
/// </summary>
public class TileCascadeFx : OpeningFxBase
{
    private const int Cols = 13, Rows = 8;
    private const double StampMs = 60;
    private const double BirthSpreadMs = 820;  // each tile appears within [0, this]
    private const double BeatStartMs = 980;    // overlay pulse starts here
    private const double BeatOpacity = 0.22;   // peak overlay pulse just before liftoff
    private const double WaveSpreadMs = 160;   // outward spread across the burst
    private const double FlySpeedMin = 260, FlySpeedMax = 430; // px/s, varies per tile
    private const double FlyAccel = 3.0;       // speed += FlyAccel * dt * speed
    private const double SpinDegPerS = 260;    // clockwise spin rate during flight
    private const double FlyFadeMs = 450;

    protected override int RevealStartMs => 1150;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.RadialIris;

    private sealed class Tile
    {
        public Rectangle Rect = null!;
        public RotateTransform Rot = null!;
        public double X, Y;
        public double BirthMs;
        public double StartFlyMs;
        public double BaseOpacity;
        public double DirX, DirY;
        public double Speed;
        public bool Flying;
    }

    private readonly List<Tile> _tiles = new();
    private Rectangle _beat = null!;

    protected override void Setup(double w, double h)
    {
        var cw = w / Cols;
        var ch = h / Rows;
        var cx = w / 2;
        var cy = h / 2;
        // Center-to-corner distance, used to normalize each tile's liftoff delay.
        var maxR = Math.Sqrt(cx * cx + cy * cy);

        for (var row = 0; row < Rows; row++)
        {
            for (var col = 0; col < Cols; col++)
            {
                // A 1 px inset on each side leaves a 2 px gap between neighbors.
                var left = col * cw + 1;
                var top = row * ch + 1;
                var c = PickColor();
                // Rotates about the tile's own center so it spins in place.
                var rot = new RotateTransform { CenterX = (cw - 2) / 2, CenterY = (ch - 2) / 2 };
                var rect = new Rectangle
                {
                    Width = cw - 2,
                    Height = ch - 2,
                    Fill = GetSolidBrush(c),
                    Opacity = 0,
                    RenderTransform = rot
                };
                Canvas.SetLeft(rect, left);
                Canvas.SetTop(rect, top);
                Children.Add(rect);

                var tcx = left + (cw - 2) / 2 - cx;
                var tcy = top + (ch - 2) / 2 - cy;
                var tDist = Math.Sqrt(tcx * tcx + tcy * tcy);
                // Guards the division below; a tile exactly at the center is sent straight right.
                if (tDist < 1) { tcx = 1; tDist = 1; }

                _tiles.Add(new Tile
                {
                    Rect = rect,
                    Rot = rot,
                    X = left, Y = top,
                    BaseOpacity = 0.28 + Rand.NextDouble() * 0.27,
                    BirthMs = Rand.NextDouble() * BirthSpreadMs,
                    StartFlyMs = RevealStartMs + (tDist / maxR) * WaveSpreadMs,
                    DirX = tcx / tDist,
                    DirY = tcy / tDist,
                    Speed = FlySpeedMin + Rand.NextDouble() * (FlySpeedMax - FlySpeedMin)
                });
            }
        }

        // Added last so the overlay pulse covers every tile.
        _beat = new Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Amber), Opacity = 0 };
        Children.Add(_beat);
    }

    private Color PickColor()
    {
        var r = Rand.NextDouble();
        // Weights are 70% amber group, 20% white or cream and 10% bright gold; each pool is picked
        // uniformly.
        if (r < 0.70)
        {
            Color[] pool = { Amber, DeepAmber, WarmBrown };
            return pool[Rand.Next(pool.Length)];
        }
        if (r < 0.90)
        {
            Color[] pool = { Colors.White, Cream };
            return pool[Rand.Next(pool.Length)];
        }
        return BrightGold;
    }

    protected override void StepFrame(double t, double dt)
    {
        foreach (var tile in _tiles)
        {
            if (!tile.Flying)
            {
                var age = t - tile.BirthMs;
                if (age > 0)
                    tile.Rect.Opacity = age < StampMs
                        ? 1 - (1 - tile.BaseOpacity) * (age / StampMs)
                        : tile.BaseOpacity;

                // A tile that switches to flying moves in the same frame.
                if (t >= tile.StartFlyMs)
                    tile.Flying = true;
            }

            if (tile.Flying)
            {
                var flyT = t - tile.StartFlyMs;
                // Speed compounds every frame; a dt of 0.016 multiplies it by 1.048.
                tile.Speed *= 1 + FlyAccel * dt;
                tile.X += tile.DirX * tile.Speed * dt;
                tile.Y += tile.DirY * tile.Speed * dt;
                Canvas.SetLeft(tile.Rect, tile.X);
                Canvas.SetTop(tile.Rect, tile.Y);
                tile.Rot.Angle += SpinDegPerS * dt;
                // The fade runs from 1, not from BaseOpacity, down to 0 over 450 ms of flight.
                tile.Rect.Opacity = Math.Max(0, 1 - flyT / FlyFadeMs);
                if (tile.Rect.Opacity <= 0)
                    tile.Rect.Visibility = Visibility.Collapsed;
            }
        }

        // Amber overlay pulse just before liftoff, fading out over 120 ms
        // once the burst starts.
        if (t >= BeatStartMs && t < RevealStartMs)
            _beat.Opacity = BeatOpacity * Math.Sin(Math.PI * (t - BeatStartMs) / (RevealStartMs - BeatStartMs));
        else if (t >= RevealStartMs)
            _beat.Opacity = Math.Max(0, BeatOpacity * (1 - (t - RevealStartMs) / 120.0));
        else
            _beat.Opacity = 0;
    }

    protected override void OnFinish() => _tiles.Clear();
}
