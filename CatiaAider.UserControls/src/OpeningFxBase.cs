/*
 * Base canvas for one-shot opening effects. Play fixes the area size, lets the subclass build its
 * shapes in Setup and hooks CompositionTarget.Rendering, so OnFrame feeds StepFrame the elapsed
 * milliseconds and a clamped frame step. OnFrame raises RevealStarted once at the subclass's
 * RevealStartMs. Finish ends the run after the reveal plus a grace period, on RequestFinish, or on
 * unload mid-run. The played flag and the brush caches are static and so shared by every effect
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfShapes = System.Windows.Shapes;

namespace CatiaAider.UserControls;

/// <summary>
/// 启动动画「开场遮罩特效」基类：每次会话只播一次，尺寸未知时使用后备尺寸。
/// </summary>
public abstract class OpeningFxBase : Canvas
{
    /// <summary>
    /// Extra time after the reveal ends before the loop is torn down even if no finish was
    /// requested.
    /// </summary>
    private const int CleanupGraceMs = 300;
    private const double FallbackW = 295, FallbackH = 190;

    /// <summary>
    /// Keyed by color value, so every effect asking for the same color gets the same frozen brush.
    /// </summary>
    private static readonly Dictionary<Color, RadialGradientBrush> GlowBrushCache = new();
    private static readonly Dictionary<Color, SolidColorBrush> SolidBrushCache = new();
    /// <summary>
    /// Static, so once any effect instance has played, Play on every instance returns without doing
    /// anything.
    /// </summary>
    private static bool _playedThisSession;

    private readonly Stopwatch _clock = Stopwatch.StartNew();
    protected readonly Random Rand = new();
    private double _startTime;
    private double _lastFrame;
    private double _areaW = FallbackW, _areaH = FallbackH;
    private bool _loopRunning;
    private bool _revealFired;
    private bool _finishRequested;

    protected OpeningFxBase()
    {
        // The overlay ignores the mouse, and ClipToBounds keeps shapes that move off the area from
        // drawing outside it.
        IsHitTestVisible = false;
        ClipToBounds = true;
        // If the control leaves the tree while running, Finish detaches the Rendering handler and
        // clears the shapes.
        Unloaded += (_, _) => { if (_loopRunning) Finish(); };
    }

    /// <summary>渐显时长（ms）。</summary>
    public abstract int RevealMs { get; }

    /// <summary>当前特效的遮罩渐显方式。</summary>
    public abstract OpeningRevealStyle RevealStyle { get; }

    protected double AreaW => _areaW;
    protected double AreaH => _areaH;
    public static bool HasPlayedThisSession => _playedThisSession;

    /// <summary>宿主给出的内容中心与覆盖半径（HomeView 在尺寸变化时写入）；本库各特效以自身区域中心为准。</summary>
    public Point Center { get; set; }
    public double Radius { get; set; }

    /// <summary>渐显触发时刻（ms，自播放起计），到达时触发 RevealStarted。</summary>
    protected abstract int RevealStartMs { get; }
    public event Action RevealStarted;

    /// <summary>开局：按实测尺寸铺图元。</summary>
    protected abstract void Setup(double w, double h);

    /// <summary>逐帧推进：tMs 为自播放起的毫秒数，dt 为帧间隔（秒），已钳制到 [1ms, 33ms]。</summary>
    protected abstract void StepFrame(double tMs, double dt);

    /// <summary>启动遮罩：本会话已播过则跳过；尺寸未知时用后备尺寸，占满并开跑（CompositionTarget.Rendering 驱动）。</summary>
    public void Play()
    {
        // Returns early both while a run is active and after any run in this session.
        if (_loopRunning || _playedThisSession) return;

        // Width defaults to NaN in WPF, and the negated > 0 test is true for NaN as well as for
        // zero, so either case falls back to 295 × 190.
        double w = ActualWidth > 0 ? ActualWidth : Width;
        double h = ActualHeight > 0 ? ActualHeight : Height;
        if (!(w > 0) || !(h > 0)) { w = FallbackW; h = FallbackH; }

        _areaW = w;
        _areaH = h;
        // Clears shapes from any earlier content before the subclass adds its own in Setup.
        Children.Clear();

        Setup(w, h);
        // Taken after Setup, so the time spent building shapes does not count toward the effect's
        // timeline.
        _startTime = _clock.Elapsed.TotalSeconds;
        // Zero marks the first frame, which then uses a 16 ms step instead of the time since a
        // stale frame.
        _lastFrame = 0;
        _revealFired = false;
        _finishRequested = false;
        _playedThisSession = true;
        Visibility = Visibility.Visible;
        EnsureLoop();
    }

    private void EnsureLoop()
    {
        if (_loopRunning) return;
        _loopRunning = true;
        CompositionTarget.Rendering += OnFrame;
    }

    private void StopLoop()
    {
        if (!_loopRunning) return;
        _loopRunning = false;
        CompositionTarget.Rendering -= OnFrame;
    }

    private void OnFrame(object sender, EventArgs e)
    {
        double now = _clock.Elapsed.TotalSeconds;
        // On the first frame after Play, _lastFrame is 0, so dt becomes 0.016 s.
        double dt = _lastFrame <= 0 ? 0.016 : now - _lastFrame;
        _lastFrame = now;
        // Limits steps to 1 to 33 ms, so a 200 ms stall advances motion by only 33 ms, while tMs
        // below still follows the real clock.
        dt = Math.Clamp(dt, 0.001, 0.033);

        double tMs = (now - _startTime) * 1000;

        // 到达渐显时刻：通知订阅方
        if (!_revealFired && tMs >= RevealStartMs)
        {
            // Set before invoking, so a handler that runs long cannot cause a second raise on the
            // next frame.
            _revealFired = true;
            RevealStarted?.Invoke();
        }

        // StepFrame runs before the finish check, so the last frame is still stepped; for
        // MeteorRainFx the forced end comes after 1050 + 850 + 300 = 2200 ms.
        StepFrame(tMs, dt);

        // 已请求收尾，或渐显结束后再过 CleanupGraceMs 时强制收尾
        if (_finishRequested || tMs > RevealStartMs + RevealMs + CleanupGraceMs)
            Finish();
    }

    private void Finish()
    {
        // Detaches first so no further OnFrame call reaches StepFrame after the shapes are gone.
        StopLoop();
        Children.Clear();
        Visibility = Visibility.Collapsed;
        OnFinish();
    }

    /// <summary>请求在下一帧收尾。</summary>
    protected void RequestFinish() => _finishRequested = true;

    /// <summary>
    /// Hook for subclasses to drop their own references after the base has cleared the canvas.
    /// </summary>
    protected virtual void OnFinish() { }

    // ---------------- 工具 ----------------

    protected static readonly Color Amber = Color.FromRgb(0xFF, 0xC1, 0x00);
    protected static readonly Color DeepAmber = Color.FromRgb(0xD9, 0x90, 0x00);
    protected static readonly Color WarmBrown = Color.FromRgb(0xA0, 0x71, 0x3C);
    protected static readonly Color Cream = Color.FromRgb(0xF1, 0xE3, 0xC8);
    protected static readonly Color BrightGold = Color.FromRgb(0xFF, 0xE0, 0x66);

    /// <summary>光晕笔刷（静态缓存，4 停靠点 0/255、0.4/192、0.75/64、1/0）。</summary>
    protected static Brush GetGlowBrush(Color color)
    {
        // Builds the four-stop radial brush only on the first request for a color; later calls
        // return the cached instance.
        if (!GlowBrushCache.TryGetValue(color, out RadialGradientBrush? brush))
        {
            GradientStopCollection stops = new()
            {
                new GradientStop(Color.FromArgb(255, color.R, color.G, color.B), 0),
                new GradientStop(Color.FromArgb(192, color.R, color.G, color.B), 0.4),
                new GradientStop(Color.FromArgb(64, color.R, color.G, color.B), 0.75),
                new GradientStop(Color.FromArgb(0, color.R, color.G, color.B), 1)
            };
            brush = new RadialGradientBrush(stops);
            // Frozen brushes cannot change, which lets one instance be shared by many shapes and
            // effects.
            brush.Freeze();
            GlowBrushCache[color] = brush;
        }
        return brush;
    }

    /// <summary>实心笔刷（静态缓存）。</summary>
    protected static Brush GetSolidBrush(Color color)
    {
        if (!SolidBrushCache.TryGetValue(color, out SolidColorBrush? brush))
        {
            brush = new SolidColorBrush(color);
            brush.Freeze();
            SolidBrushCache[color] = brush;
        }
        return brush;
    }

    /// <summary>Box-Muller 标准正态分布采样。</summary>
    protected double Gauss()
    {
        // 1 - NextDouble lies in (0, 1], so Math.Log never receives 0.
        double u1 = 1 - Rand.NextDouble();
        double u2 = Rand.NextDouble();
        return Math.Sqrt(-2 * Math.Log(u1)) * Math.Sin(2 * Math.PI * u2);
    }

    /// <summary>创建正方形图元并加入画布。</summary>
    protected WpfShapes.Rectangle MakeRect(double size, Brush fill, double opacity = 1)
    {
        // The square is added to this canvas, so Finish's Children.Clear removes it.
        WpfShapes.Rectangle r = new() { Width = size, Height = size, Fill = fill, Opacity = opacity };
        Children.Add(r);
        return r;
    }
}
