/*
 * Animates a pixel-sprite rocket. Its cells fade in row by row from the bottom, its three flames
 * grow with heat, it jitters and puffs smoke from the ground, then it launches at RevealStartMs
 * with rising speed. Setup builds the rocket as a nested canvas of cells plus pooled smoke
 * squares, the flames, a light column and a full-area flash; StepFrame reads the rocket's current
 * position every frame, so the flames, column and sparks follow it upward. Launch sparks are
 * tracked in three parallel lists that must stay index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfShapes = System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// 开场遮罩特效 A：像素火箭升空 —— 15×20 点阵火箭自下而上逐行显现，尾焰闪烁，地面喷出烟团，
/// 随后火箭加速上冲，留下光柱与火花（遮罩自下而上渐显）。
/// </summary>
public class PixelRocketLaunchFx : OpeningFxBase
{
    /// <summary>
    /// One sprite cell and the time in ms at which it starts fading in.
    /// </summary>
    private sealed class CellRef
    {
        public WpfShapes.Rectangle Rect = null!;
        public double Birth;
    }

    /// <summary>
    /// One pooled smoke square; Active marks a slot in use, and inactive slots are reused instead
    /// of new shapes being made.
    /// </summary>
    private sealed class Puff
    {
        public WpfShapes.Rectangle Rect = null!;
        public double X, Y, Vx, Vy, Age;
        public bool Active;
    }

    /// <summary>
    /// Read row by row, 15 characters per row; '.' leaves a cell empty and every other character is
    /// looked up in Palette.
    /// </summary>
    private const string SpriteMap =
        "......RRR...........RRRRR..........RrrrR.........RRrrrRR........" +
        "nnnnnnn.......nnbnnnbnn......nWWWWWWWn......nWnnnnnWn......nWWWWWWWn......nnnnnnnnn......" +
        "RRRRRRRRR.....RRRRRRRRRRR....RrrRRRRRrrR...BBrrRRRRRrrBB..BbB.RRRRR.BbB..Bb..RRRRR..bB.Bb...RRrRR...bBr....RRRRR....r.....rr.rr....................";

    private static readonly Dictionary<char, Color> Palette = new()
    {
        ['R'] = Color.FromRgb(0xE7, 0x59, 0x42),
        ['r'] = Color.FromRgb(0xC7, 0x35, 0x1F),
        ['B'] = Color.FromRgb(0x34, 0x63, 0xA2),
        ['b'] = Color.FromRgb(0x17, 0x41, 0x80),
        ['n'] = Color.FromRgb(0x0C, 0x30, 0x68),
        ['W'] = Color.FromRgb(0xF0, 0xF0, 0xF0),
        ['w'] = Color.FromRgb(0xD3, 0xD3, 0xD3)
    };

    private const int SpriteCols = 15, SpriteRows = 20;
    /// <summary>
    /// Each sprite cell is 6 px square, so the rocket occupies 90 × 120 px.
    /// </summary>
    private const double Cell = 6;
    /// <summary>
    /// The rocket starts jittering after 400 ms, shortly after the last rows begin fading in.
    /// </summary>
    private const double PrintMs = 400;
    private const double CellFadeInMs = 70;
    private const double IgniteMs = 260;
    private const double SmokeIntervalMs = 90;
    private const double PuffLifeMs = 900;
    /// <summary>
    /// Used both as the jitter range of ±1.2 px and as the growth factor of smoke puffs.
    /// </summary>
    private const double JitterPx = 1.2;
    /// <summary>
    /// The launch starts at 90 px/s upward and speeds up by 2100 px/s² while the flash lasts 110
    /// ms.
    /// </summary>
    private const double LaunchVy0 = 90, LaunchAccel = 2100, FlashMs = 110;
    private const double GroundPadPx = 18;

    private Canvas _rocket = null!;
    private readonly List<CellRef> _cells = new();
    private readonly List<WpfShapes.Rectangle> _flame = new();
    private readonly List<Puff> _puffs = new();
    private readonly List<WpfShapes.Rectangle> _sparks = new();
    private readonly List<double[]> _sparkVel = new();
    private readonly List<double> _sparkAge = new();
    private double _rocketX, _rocketY, _vy, _smokeTimer;
    private WpfShapes.Rectangle _lightColumn;
    private WpfShapes.Rectangle _flash;
    private bool _launched;

    protected override int RevealStartMs => 1150;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.WipeBottomToTop;

    protected override void Setup(double w, double h)
    {
        _rocket = new Canvas { Width = SpriteCols * Cell, Height = SpriteRows * Cell };
        // Centers the sprite horizontally and puts its bottom 18 px above the lower edge, for
        // example at x = 102.5 and y = 52 on the 295 × 190 fallback.
        _rocketX = (w - SpriteCols * Cell) / 2;
        _rocketY = h - GroundPadPx - SpriteRows * Cell;
        Canvas.SetLeft(_rocket, _rocketX);
        Canvas.SetTop(_rocket, _rocketY);
        Children.Add(_rocket);

        const double CellDelay = 20;
        for (int r = 0; r < SpriteRows; r++)
            for (int c = 0; c < SpriteCols; c++)
            {
                // Cells are placed relative to the rocket canvas, so moving that canvas moves
                // every cell together.
                char ch = SpriteMap[r * SpriteCols + c];
                if (ch == '.') continue;

                WpfShapes.Rectangle cell = new() { Width = Cell, Height = Cell, Fill = GetSolidBrush(Palette[ch]), Opacity = 0 };
                Canvas.SetLeft(cell, c * Cell);
                Canvas.SetTop(cell, r * Cell);
                _rocket.Children.Add(cell);
                // The bottom row starts at 0 ms and each row above starts 20 ms later, so the top
                // row (r = 0) starts at 380 ms and is fully shown at 450 ms.
                _cells.Add(new CellRef { Rect = cell, Birth = (SpriteRows - 1 - r) * CellDelay });
            }

        Brush cream = GetSolidBrush(Color.FromRgb(0xFF, 0xF7, 0xDF));
        Brush gold = GetSolidBrush(BrightGold);
        // Three flames: the middle one is 6 px wide and cream, and the outer two are 4.8 px and
        // gold.
        for (int i = 0; i < 3; i++)
        {
            WpfShapes.Rectangle f = new()
            {
                Width = Cell * (i == 1 ? 1 : 0.8),
                Height = 0,
                Fill = i == 1 ? cream : gold,
                Opacity = 0
            };
            Children.Add(f);
            _flame.Add(f);
        }

        Brush puffFill = GetGlowBrush(WarmBrown);
        // A pool of 14 smoke squares; at one puff every 90 ms with a 900 ms life, about 10 are in
        // use at once, so the pool normally does not run out.
        for (int i = 0; i < 14; i++)
        {
            WpfShapes.Rectangle rect = MakeRect(8, puffFill, 0);
            _puffs.Add(new Puff { Rect = rect });
        }

        GradientStopCollection stops = new()
        {
            new GradientStop(Color.FromArgb(153, BrightGold.R, BrightGold.G, BrightGold.B), 0),
            new GradientStop(Color.FromArgb(0, BrightGold.R, BrightGold.G, BrightGold.B), 1)
        };
        // A vertical gradient: the column is brightest at its top, just under the rocket, and
        // transparent at the area bottom.
        LinearGradientBrush colGrad = new(stops) { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
        colGrad.Freeze();
        _lightColumn = new WpfShapes.Rectangle { Width = 10, Height = 0, Fill = colGrad, Opacity = 0 };
        Children.Add(_lightColumn);

        _flash = new WpfShapes.Rectangle { Width = w, Height = h, Fill = GetSolidBrush(Cream), Opacity = 0 };
        Children.Add(_flash);
    }

    protected override void StepFrame(double t, double dt)
    {
        double areaH = AreaH;
        // Derived from the current _rocketY, so after launch groundY is the rocket's moving bottom
        // edge rather than a fixed ground.
        double cx = _rocketX + (SpriteCols * Cell) / 2;
        double groundY = _rocketY + SpriteRows * Cell;

        foreach (CellRef cell in _cells)
        {
            double due = t - cell.Birth;
            // Cells not yet due stay at 0 and others reach 1 over 70 ms; the loop keeps running
            // for finished cells.
            cell.Rect.Opacity = due <= 0 ? 0 : Math.Min(1, due / CellFadeInMs);
        }

        if (!_launched && t > PrintMs)
            Canvas.SetLeft(_rocket, _rocketX + (Rand.NextDouble() * 2 - 1) * JitterPx);

        if (t > IgniteMs)
        {
            // Heat goes from 0 at 260 ms to 1 at 1150 ms; at 705 ms it is 0.5.
            double heat = Math.Min(1, (t - IgniteMs) / (RevealStartMs - IgniteMs));
            double[] seedDuty = { 0.55, 1.0, 0.55 };
            for (int i = 0; i < _flame.Count; i++)
            {
                // The flicker factor lies between 0.6 and 1.0, and each flame uses its own rate
                // and phase so they do not pulse together.
                double flick = 0.6 + 0.4 * Math.Abs(Math.Sin(t / 1000.0 * (18 + i * 3.7) + i * 2.1));
                double baseH = 4 + 12 * heat;
                // At full heat and peak flicker the middle flame is 16 px tall and each side flame
                // is 16 × 0.55 = 8.8 px.
                double h = baseH * flick * seedDuty[i];
                WpfShapes.Rectangle f = _flame[i];
                f.Height = h;
                // Flames sit side by side 4.8 px apart around the center and start 2 px above the
                // rocket bottom, so they overlap it slightly.
                Canvas.SetLeft(f, cx + (i - 1) * Cell * 0.8 - f.Width / 2);
                Canvas.SetTop(f, groundY - 2);
                f.Opacity = Math.Min(1, 0.35 + heat);
            }
        }

        if (!_launched && t > IgniteMs)
        {
            // Smoke is timed in ms and the timer resets to 0 rather than carrying the excess, so
            // the real interval is slightly over 90 ms.
            _smokeTimer += dt * 1000;
            if (_smokeTimer >= SmokeIntervalMs)
            {
                _smokeTimer = 0;
                Puff slot = FindFreePuff();
                // When all 14 slots are busy the puff is skipped.
                if (slot != null)
                {
                    slot.Active = true;
                    slot.Age = 0;
                    slot.X = cx + (Rand.NextDouble() * 2 - 1) * 14;
                    slot.Y = groundY - 2;
                    double side = Rand.NextDouble() < 0.5 ? -1 : 1;
                    slot.Vx = side * (12 + Rand.NextDouble() * 18);
                    // Puffs drift sideways at 12 to 30 px/s and rise at 8 to 20 px/s.
                    slot.Vy = -8 - Rand.NextDouble() * 12;
                }
            }
        }

        // Runs every frame, also after launch, so existing puffs finish their life.
        StepPuffs(t, dt);

        if (!_launched && t >= RevealStartMs)
        {
            _launched = true;
            _vy = LaunchVy0;
            foreach (Puff p in _puffs)
                if (p.Active) p.Vx = (p.Vx >= 0 ? 1 : -1) * (90 + Rand.NextDouble() * 120);
        }

        if (_launched)
        {
            double lt = t - RevealStartMs;
            _flash.Opacity = Math.Max(0, 0.7 * (1 - lt / FlashMs));

            // Speed is updated before position; after 0.5 s the speed is 90 + 1050 = 1140 px/s and
            // the rocket has risen roughly 300 px.
            _vy += LaunchAccel * dt;
            _rocketY -= _vy * dt;
            Canvas.SetTop(_rocket, _rocketY);

            double bottomY = _rocketY + SpriteRows * Cell;
            // The column spans from the rocket bottom to the area bottom and fades out over 700 ms
            // after launch; before the rocket clears the bottom it stays hidden.
            if (bottomY < areaH)
            {
                _lightColumn.Height = areaH - bottomY;
                Canvas.SetLeft(_lightColumn, cx - 5);
                Canvas.SetTop(_lightColumn, bottomY);
                _lightColumn.Opacity = Math.Max(0, 1 - lt / 700);
            }
            else
                _lightColumn.Opacity = 0;

            // At most one spark is added per frame while the rocket bottom is still below the top
            // edge and fewer than 40 sparks exist.
            if (_rocketY + SpriteRows * Cell > 0 && _sparks.Count < 40)
            {
                WpfShapes.Rectangle s = MakeRect(2.5 + Rand.NextDouble() * 2,
                    GetGlowBrush(Rand.NextDouble() < 0.6 ? BrightGold : Cream));
                Canvas.SetLeft(s, cx + (Rand.NextDouble() * 2 - 1) * 5);
                // Clamped to 0 so sparks still start inside the area once the rocket bottom has
                // passed the top.
                Canvas.SetTop(s, Math.Max(0, bottomY));
                _sparks.Add(s);
                // Each velocity holds horizontal speed (±50 px/s) then downward speed (40 to 150
                // px/s).
                _sparkVel.Add(new[] { (Rand.NextDouble() * 2 - 1) * 50, 40 + Rand.NextDouble() * 110 });
                _sparkAge.Add(0);
            }

            for (int i = _sparks.Count - 1; i >= 0; i--)
            {
                _sparkAge[i] += dt * 1000;
                // The horizontal speed halves every 0.4 s whatever the frame step; the downward
                // speed stays constant.
                _sparkVel[i][0] *= Math.Pow(0.5, dt / 0.4);
                Canvas.SetLeft(_sparks[i], Canvas.GetLeft(_sparks[i]) + _sparkVel[i][0] * dt);
                Canvas.SetTop(_sparks[i], Canvas.GetTop(_sparks[i]) + _sparkVel[i][1] * dt);
                // Sparks fade out 300 ms after they spawn, so at most about 19 are alive at 60
                // frames per second, below the cap of 40.
                _sparks[i].Opacity = Math.Max(0, 1 - _sparkAge[i] / 300);
                if (_sparks[i].Opacity <= 0)
                {
                    _sparks[i].Visibility = Visibility.Collapsed;
                    // All three lists are removed from at the same index, so _sparks[i],
                    // _sparkVel[i] and _sparkAge[i] keep describing the same spark.
                    _sparks.RemoveAt(i);
                    _sparkVel.RemoveAt(i);
                    _sparkAge.RemoveAt(i);
                }
            }

            // Hides the rocket once its bottom is 40 px above the top edge; flame opacity is
            // zeroed after the flame block set it earlier in the same frame, so 0 is what gets
            // drawn.
            if (_rocketY + SpriteRows * Cell < -40)
            {
                _rocket.Visibility = Visibility.Collapsed;
                foreach (WpfShapes.Rectangle f2 in _flame) f2.Opacity = 0;
            }
        }
    }

    private Puff FindFreePuff()
    {
        // Returns the first inactive slot in pool order, or null when every slot is in use.
        foreach (Puff p in _puffs)
            if (!p.Active) return p;
        return null;
    }

    private void StepPuffs(double t, double dt)
    {
        foreach (Puff p in _puffs)
        {
            if (!p.Active) continue;
            p.Age += dt * 1000;
            if (p.Age >= PuffLifeMs)
            {
                p.Active = false;
                p.Rect.Opacity = 0;
                continue;
            }
            p.X += p.Vx * dt;
            p.Y += p.Vy * dt;
            Canvas.SetLeft(p.Rect, p.X);
            Canvas.SetTop(p.Rect, p.Y);
            // Puffs grow from 8 px to 8 × 2.2 = 17.6 px over their 900 ms life.
            double scale = 1 + (p.Age / PuffLifeMs) * JitterPx;
            p.Rect.Width = p.Rect.Height = 8 * scale;
            // Opacity is 0.35 at most, fades in over 150 ms and falls linearly to 0 at the end of
            // life; at 450 ms it is 0.175.
            p.Rect.Opacity = 0.35 * Math.Min(1, p.Age / 150) * (1 - p.Age / PuffLifeMs);
        }
    }

    protected override void OnFinish()
    {
        // Finish has already cleared the canvas; clearing the lists drops the remaining
        // references, while the flame list and the rocket field are left as they are.
        _cells.Clear();
        _puffs.Clear();
        _sparks.Clear();
        _sparkVel.Clear();
        _sparkAge.Clear();
    }
}
