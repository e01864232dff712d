/*
 * Draws 28 bars along the bottom edge, all filled with one shared gradient. Setup gives each bar
 * two random sine frequencies and phases, and StepFrame reads them from _bars on every frame.
 * Before RevealStartMs each bar's height mixes its two sines under an envelope that rises toward
 * 78% of AreaH. On the first frame at or past that time, each bar switches to flying once and gets
 * a random upward speed; from then on it climbs, slows, shrinks and fades.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// Equalizer Burst（均衡器耀光）
/// 一排色条随不同频率升降（深琥珀→琥珀→白 渐变）；
/// reveal 开始时所有条体向上"射出"屏外（y -= vy*dt、vy -= decel*dt、高度缩小、逐渐淡出）。
/// </summary>
public class EqualizerBurstFx : OpeningFxBase
{
    const int BarCount = 28;
    readonly List<Bar> _bars = new();
    const double MaxHeightRatio = 0.78;

    protected override int RevealStartMs => 1150;
    public override int RevealMs => 850;
    public override OpeningRevealStyle RevealStyle => OpeningRevealStyle.WipeBottomToTop;

    protected override void Setup(double w, double h)
    {
        var stops = new GradientStopCollection
        {
            new GradientStop(Color.FromArgb(232, DeepAmber.R, DeepAmber.G, DeepAmber.B), 0.0),
            new GradientStop(Color.FromArgb(255, Amber.R, Amber.G, Amber.B), 0.6),
            new GradientStop(Colors.White, 1.0),
        };
        // A start of (0,1) and an end of (0,0) run the gradient from the bottom up. Freezing the
        // brush lets all 28 rectangles share it.
        var grad = new LinearGradientBrush(stops)
        {
            StartPoint = new Point(0, 1),
            EndPoint = new Point(0, 0),
        };
        grad.Freeze();
        // Each slot is w/28 wide. The 3px cut and the 1.5px offset leave a 1.5px gap on each side,
        // so w=560 gives 17px bars placed at 20i+1.5.
        double barW = w / BarCount;
        for (int i = 0; i < BarCount; i++)
        {
            var rect = new Rectangle
            {
                Width = barW - 3.0,
                Height = 0,
                Fill = grad,
            };
            Canvas.SetLeft(rect, i * barW + 1.5);
            Canvas.SetTop(rect, h);
            Children.Add(rect);
            _bars.Add(new Bar
            {
                Rect = rect,
                W1 = 5.0 + Rand.NextDouble() * 6.0,
                P1 = Rand.NextDouble() * Math.PI * 2.0,
                W2 = 11.0 + Rand.NextDouble() * 8.0,
                P2 = Rand.NextDouble() * Math.PI * 2.0,
            });
        }
    }

    protected override void StepFrame(double t, double dt)
    {
        double area = AreaH;
        // The envelope eases in with exponent 1.6. At t=575 with AreaH=500 it is 0.5^1.6≈0.33 of
        // 390, about 129px. Since v spans 0.30 to 1.0, bars then range from about 39 to 129px, and
        // never go under 3.
        double riseMax = Math.Pow(Math.Min(1.0, t / RevealStartMs), 1.6)
                       * (area * MaxHeightRatio);
        foreach (var b in _bars)
        {
            if (!b.Flying)
            {
                if (t < RevealStartMs)
                {
                    double v = 0.30 + 0.45 * Math.Abs(Math.Sin(t / 1000.0 * b.W1 + b.P1))
                                    + 0.25 * Math.Abs(Math.Sin(t / 1000.0 * b.W2 + b.P2));
                    double bh = Math.Max(3.0, riseMax * v);
                    b.Rect.Height = bh;
                    Canvas.SetTop(b.Rect, area - bh);
                }
                else
                {
                    b.Flying = true;
                    // The switching frame only records the bar's current top and a speed. The bar
                    // starts moving on the next frame.
                    b.Y = area - b.Rect.Height;
                    b.Vy = 640.0 + Rand.NextDouble() * 660.0;
                }
            }
            else
            {
                b.Vy -= 320.0 * dt;
                b.Y -= b.Vy * dt;
                b.Rect.Height = Math.Max(0.0, b.Rect.Height - 120.0 * dt);
                Canvas.SetTop(b.Rect, b.Y);
                // Opacity follows the bar's remaining distance to the top edge, so bars fade as
                // they climb. A bar is hidden once it is fully above that edge.
                b.Rect.Opacity = Math.Max(0.0, b.Y / area);
                if (b.Y + b.Rect.Height <= 0.0 || b.Rect.Opacity <= 0.0)
                    b.Rect.Visibility = Visibility.Hidden;
            }
        }
    }

    protected override void OnFinish()
    {
        _bars.Clear();
    }

    sealed class Bar
    {
        public Rectangle Rect = null!;
        public double W1, W2, P1, P2;
        public bool Flying;
        public double Y, Vy;
    }
}
