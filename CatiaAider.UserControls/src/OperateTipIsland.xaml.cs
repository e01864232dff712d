/*
 * Shows a pill-shaped tip whose width and height follow two springs stepped on every rendered
 * frame, and cross-fades between two text blocks when the text changes. Show and Close run on the
 * UI thread, and each one increments a sequence id. Delayed close steps and fade callbacks compare
 * the id they captured with the current one, so a newer call cancels them. EnsureLoop hooks the
 * frame loop to CompositionTarget.Rendering. StopLoop unhooks it, either after the fade-out ends
 * or once a hidden island's width spring has settled. OperateTipIslandHost keeps one registered
 * instance, forwards static calls to it and swallows any exceptions.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace CatiaAider.UserControls;

public partial class OperateTipIsland : UserControl
{
    /// <summary>
    /// The measured text size plus PadW and PadH gives the target size, with width clamped to
    /// MinW..MaxW and height at least BaseH: text 100 wide gives width 152, and text 300 wide is
    /// capped at 320.
    /// </summary>
    private const double MinW = 64, MaxW = 320, BaseH = 30;
    private const double PadW = 52, PadH = 12;
    private const int CloseDelayMs = 300;
    private const int FadeOutMs = 380;

    /// <summary>
    /// Spring arguments are start position, stiffness and damping; the width spring is both stiffer
    /// and more damped than the height spring.
    /// </summary>
    private readonly Spring _w = new(0, 240, 19);
    private readonly Spring _h = new(0, 195, 16);
    /// <summary>
    /// Rounded clip with a 15 px corner radius; OnFrame resizes it every frame so it matches the
    /// island.
    /// </summary>
    private readonly RectangleGeometry _clip = new(new Rect(0, 0, 0, 0), 15, 15);
    private readonly Stopwatch _clock = Stopwatch.StartNew();

    /// <summary>
    /// Zero means the next frame has no previous timestamp to measure from.
    /// </summary>
    private double _lastFrame;
    private bool _loopRunning;
    private bool _visible;
    /// <summary>
    /// Pending async close steps and fade callbacks compare their captured copy with this value to
    /// tell whether they have been superseded.
    /// </summary>
    private int _seqId;
    private bool _fadingOut;
    /// <summary>
    /// The two blocks swap roles on each text change: _textShown holds the current text and
    /// _textHidden receives the next one.
    /// </summary>
    private TextBlock _textShown;
    private TextBlock _textHidden;

    public OperateTipIsland()
    {
        InitializeComponent();
        Island.Clip = _clip;
        _textShown = TipTextA;
        _textHidden = TipTextB;
    }

    public void Show(string text)
    {
        RunOnUi(() =>
        {
            int id = ++_seqId;
            bool firstShow = !_visible;
            _visible = true;

            // On the first show the text goes straight into the visible block; on later shows it
            // goes into the hidden block so CrossFadeText can fade it in.
            TextBlock tip = firstShow ? _textShown : _textHidden;
            tip.Text = text;
            // Measuring with infinite space makes DesiredSize reflect the text itself rather than
            // the island's current size.
            tip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double targetW = Math.Clamp(tip.DesiredSize.Width + PadW, MinW, MaxW);
            double targetH = Math.Max(BaseH, tip.DesiredSize.Height + PadH);

            if (firstShow)
            {
                Root.Visibility = Visibility.Visible;
                _fadingOut = false;

                // Both springs restart at zero size with an initial outward velocity, so the
                // island grows from nothing.
                _w.Reset(0); _h.Reset(0);
                _w.Target = targetW; _h.Target = targetH;
                _w.V = 420; _h.V = 180;

                Island.Effect = MakeLiftShadow();
                AnimatePopIn();
            }
            else
            {
                // A Show during the close fade removes the fade animations, which returns Pop and
                // its transforms to their base values; the pending close then exits because the id
                // has changed.
                if (_fadingOut)
                {
                    Pop.BeginAnimation(OpacityProperty, null);
                    PopScale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                    PopScale.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                    PopTranslate.BeginAnimation(TranslateTransform.YProperty, null);
                    _fadingOut = false;
                }

                _w.Target = targetW;
                _h.Target = targetH;
                // The extra width velocity gives the resize a kick, and the same velocity drives
                // the squash in OnFrame.
                _w.V += 120;
                CrossFadeText(id);
            }

            // Restarts the frame loop if a finished close had stopped it.
            EnsureLoop();
        });
    }

    public void Close()
    {
        RunOnUi(() =>
        {
            int id = ++_seqId;
            // Fire-and-forget call; RunCloseAsync catches every exception.
            _ = RunCloseAsync(id);
        });
    }

    private async Task RunCloseAsync(int id)
    {
        try { await RunCloseCoreAsync(id); } catch { }
    }

    private async Task RunCloseCoreAsync(int id)
    {
        // Nothing to do when the island is already hidden or has never been shown.
        if (!_visible) return;

        // The wait lets a Show that arrives within CloseDelayMs increment _seqId and cancel this
        // close; the continuation resumes on the UI thread that started it.
        await Task.Delay(CloseDelayMs);
        if (id != _seqId || !_visible) return;

        _fadingOut = true;
        var dur = TimeSpan.FromMilliseconds(FadeOutMs);
        var ease = new CubicEase { EasingMode = EasingMode.EaseIn };
        Pop.BeginAnimation(OpacityProperty, new DoubleAnimation(0, dur));
        PopScale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0.55, dur) { EasingFunction = ease });
        PopScale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(0.55, dur) { EasingFunction = ease });
        PopTranslate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(20, dur) { EasingFunction = ease });

        // Waits 30 ms past the fade, then checks the id again, so an island that a Show has
        // revived mid-fade is not collapsed.
        await Task.Delay(FadeOutMs + 30);
        if (id != _seqId) return;

        Root.Visibility = Visibility.Collapsed;
        _visible = false;
        Island.Effect = null;
        _fadingOut = false;

        // Zero-length animations snap the shown block's opacity to 1 and the hidden block's to 0,
        // so the next first Show writes into a visible block.
        _textShown.BeginAnimation(OpacityProperty,
            new DoubleAnimation(1, TimeSpan.Zero));
        _textHidden.BeginAnimation(OpacityProperty,
            new DoubleAnimation(0, TimeSpan.Zero));
        _textShown.Text = "";
        _textHidden.Text = "";
        StopLoop();
    }

    /// <summary>
    /// Opacity goes from 0 to 1 in 200 ms, while scale grows from 0.2 and the slide rises from 36
    /// over 550 ms with a back ease; the explicit From values replace whatever the fade-out left in
    /// place.
    /// </summary>
    private void AnimatePopIn()
    {
        var dur = TimeSpan.FromMilliseconds(550);
        var ease = new BackEase { Amplitude = 0.65, EasingMode = EasingMode.EaseOut };
        Pop.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(200)));
        PopScale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0.2, 1, dur) { EasingFunction = ease });
        PopScale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(0.2, 1, dur) { EasingFunction = ease });
        PopTranslate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(36, 0, dur) { EasingFunction = ease });
    }

    private void CrossFadeText(int id)
    {
        // Captured in locals because the fields are swapped below, before the fade completes.
        TextBlock from = _textShown, to = _textHidden;
        var hide = new DoubleAnimation(0, TimeSpan.FromMilliseconds(150));
        // The old block is cleared only if nothing newer has happened; otherwise it may already
        // hold the next Show's text, since it becomes _textHidden.
        hide.Completed += (_, _) => { if (id == _seqId) from.Text = ""; };
        from.BeginAnimation(OpacityProperty, hide);
        to.BeginAnimation(OpacityProperty,
            new DoubleAnimation(1, TimeSpan.FromMilliseconds(260)));
        _textShown = to;
        _textHidden = from;
    }

    /// <summary>
    /// Added on the first show and removed once the close finishes.
    /// </summary>
    private static DropShadowEffect MakeLiftShadow() => new()
    {
        Color = Colors.Black,
        BlurRadius = 12,
        ShadowDepth = 3,
        Direction = 270,
        Opacity = 0.35,
    };

    private void EnsureLoop()
    {
        if (_loopRunning) return;
        _loopRunning = true;
        // Zero makes the first frame use a nominal 16 ms step instead of the whole time since the
        // clock started.
        _lastFrame = 0;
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
        double dt = _lastFrame <= 0 ? 0.016 : now - _lastFrame;
        _lastFrame = now;
        // Clamping keeps a stall from destabilising the springs: a 100 ms hitch is stepped as 33
        // ms.
        dt = Math.Clamp(dt, 0.001, 0.033);

        _w.Step(dt); _h.Step(dt);
        double w = Math.Max(0, _w.X), h = Math.Max(0, _h.X);
        Island.Width = w; Island.Height = h;

        // Squash and stretch driven by width velocity: at 300 px/s, k is 0.042, so ScaleX is 1.042
        // and ScaleY about 0.977; k is limited to -0.05..0.09.
        double k = Math.Clamp(_w.V * 0.00014, -0.05, 0.09);
        IslandScale.ScaleX = 1 + k;
        IslandScale.ScaleY = 1 - k * 0.55;

        _clip.Rect = new Rect(0, 0, w, h);

        // Stops only while hidden, and only when the width spring is within 0.1 px of its target
        // and nearly still; the height spring is not checked.
        if (!_visible && Math.Abs(_w.X - _w.Target) < 0.1 && Math.Abs(_w.V) < 1)
            StopLoop();
    }

    private void RunOnUi(Action action)
    {
        Dispatcher dispatcher = Dispatcher;
        // Runs inline on the UI thread; from any other thread the action is queued, and Show
        // returns before it takes effect.
        if (dispatcher.CheckAccess()) { action(); return; }
        dispatcher.BeginInvoke(action);
    }

    /// <summary>
    /// Damped spring integrated with semi-implicit Euler: velocity is updated first, then position
    /// moves by the new velocity.
    /// </summary>
    private sealed class Spring
    {
        public double X, V, Target;
        private readonly double _k, _c;
        public Spring(double x, double k, double c) { X = Target = x; _k = k; _c = c; }
        public void Reset(double v) { X = Target = v; V = 0; }
        public void Step(double dt)
        {
            // Example with k 240, c 19, X 0, Target 100, V 0, dt 0.016: a is 24000, V becomes 384
            // and X about 6.14.
            double a = -_k * (X - Target) - _c * V;
            V += a * dt; X += V * dt;
        }
    }
}

/// <summary>
/// Register replaces any earlier instance, and Show and Close do nothing until an island has been
/// registered.
/// </summary>
public static class OperateTipIslandHost
{
    private static OperateTipIsland? _island;

    public static void Register(OperateTipIsland island)
    {
        try { _island = island; } catch { }
    }

    public static void Show(string text)
    {
        try { _island?.Show(text); } catch { }
    }

    public static void Close()
    {
        try { _island?.Close(); } catch { }
    }
}
