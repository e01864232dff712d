/*
 * Animates a pill-shaped status island that grows from a small dot to a "verifying" pane, swaps to
 * a success or failure pane, shrinks back and fades out. Each public call is marshalled to the UI
 * thread and bumps a sequence id; the async sequences compare that id after every await and quit
 * once a newer call has taken over. Width and height are driven by two damped springs stepped on
 * each render frame, and the frame handler also drives the squish scale, the rounded clip and an
 * orbiting comet. DynamicIslandHost holds one registered control and forwards static calls to it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Threading.Tasks;

namespace CatiaAider.UserControls
{
    public partial class DynamicIslandControl : UserControl
    {
        /// <summary>
        /// The three island sizes: the small resting pill, the verifying pane and the larger result
        /// pane.
        /// </summary>
        private const double SmallW = 86, SmallH = 19.5;
        private const double VerifyW = 238, VerifyH = 37.5;
        private const double ResultW = 252, ResultH = 42;
        /// <summary>
        /// The result shows for 2000 ms, shrinks to the small pill for 500 ms, then fades over 380
        /// ms, so a result stays on screen for about 2.9 s.
        /// </summary>
        private const int ResultHoldMs = 2000;
        private const int MiniHoldMs = 500;
        private const int FadeOutMs = 380;

        /// <summary>
        /// Stiffness and damping for each spring, so width and height settle at different rates.
        /// </summary>
        private readonly Spring _w = new Spring(SmallW, 240, 19);
        private readonly Spring _h = new Spring(SmallH, 195, 16);
        /// <summary>
        /// Corner radii are half the height, which makes the ends semicircular; OnFrame updates the
        /// rect and radii every frame.
        /// </summary>
        private readonly RectangleGeometry _clip = new RectangleGeometry(new Rect(0, 0, SmallW, SmallH),
            SmallH / 2, SmallH / 2);
        /// <summary>
        /// Starts at construction and gives OnFrame and the verify timer one monotonic time base.
        /// </summary>
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private double _lastFrame;
        private bool _loopRunning;
        private bool _islandVisible;
        private bool _fadingOut;
        private double _verifyShownAt;
        /// <summary>
        /// Only changed inside RunOnUi and read from continuations that resume on the UI thread, so
        /// it needs no locking.
        /// </summary>
        private int _seqId;

        private bool _orbitActive;
        private double _orbitPhase;

        public DynamicIslandControl()
        {
            InitializeComponent();
            Island.Clip = _clip;
            StartIdleAnimations();
        }

        // ------------------------------------------------------------- public API

        public void BeginVerify(string verifyingText)
        {
            RunOnUi(() =>
            {
                // Any later BeginVerify, ShowResult or Collapse raises this id, which makes the
                // orbit start below skip.
                int id = ++_seqId;
                _islandVisible = true;
                _verifyShownAt = _clock.Elapsed.TotalSeconds;
                VerifyText.Text = verifyingText;

                Root.Visibility = Visibility.Visible;
                // Snaps both springs to the small size at zero speed, so each verify grows from
                // the dot and not from whatever size was left over.
                _w.Reset(SmallW);
                _h.Reset(SmallH);
                // Gentle expand from the small pill, with a smooth single-beat squish
                // as it grows — the "pop".
                _w.Target = VerifyW;
                _h.Target = VerifyH;
                // Starting speeds give the growth an initial push on top of the spring pull, which
                // the stretch in OnFrame turns into the visible squish.
                _w.V = 420;
                _h.V = 180;
                Island.Effect = MakeLiftShadow();
                ShowPane(VerifyPane, true, 120);
                ShowPane(SuccessPane, false);
                ShowPane(FailPane, false);
                // A zero-length animation to 0 replaces any breathing animation left on the dot by
                // an earlier success.
                MiniDot.BeginAnimation(OpacityProperty, new DoubleAnimation(0, TimeSpan.Zero));

                AnimatePopIn();
                EnsureLoop();
                // Fire-and-forget: the comet appears 400 ms later only if no newer call has
                // arrived and the island is still visible.
                _ = RunOrbitAsync(id);
            });
        }

        public void ShowResult(bool success, string title, string subtitle = null)
        {
            RunOnUi(() =>
            {
                int id = ++_seqId;
                _ = RunResultAsync(id, success, title, subtitle);
            });
        }

        public void Collapse()
        {
            RunOnUi(() =>
            {
                int id = ++_seqId;
                _ = RunCollapseAsync(id);
            });
        }

        // --------------------------------------------------------------- sequences

        private async Task RunResultAsync(int id, bool success, string title, string subtitle)
        {
            // Keeps the verifying pane up for at least 0.9 s; for example, a result 0.3 s after
            // BeginVerify waits 600 ms first. A result that follows an earlier result skips the
            // wait, because _verifyShownAt only changes in BeginVerify.
            double elapsed = _clock.Elapsed.TotalSeconds - _verifyShownAt;
            if (_islandVisible && elapsed < 0.9)
            {
                await Task.Delay((int)((0.9 - elapsed) * 1000));
            }
            // A newer call during the wait cancels this result entirely.
            if (id != _seqId)
            {
                return;
            }

            // A result without a preceding BeginVerify pops the island in directly from its
            // current spring size, as does one arriving during a fade-out.
            if (!_islandVisible || _fadingOut)
            {
                Root.Visibility = Visibility.Visible;
                _islandVisible = true;
                AnimatePopIn();
                EnsureLoop();
            }

            // Green glow for success, red for failure, replacing the lift shadow.
            Island.Effect = MakeGlow(success
                ? Color.FromRgb(48, 209, 88)
                : Color.FromRgb(255, 69, 58));

            if (success)
            {
                SuccessTitle.Text = title;
                SuccessSub.Text = subtitle;
            }
            else
            {
                FailTitle.Text = title;
                FailSub.Text = subtitle;
            }
            ShowPane(VerifyPane, false);
            ShowPane(success ? SuccessPane : FailPane, true, 140);
            ShowPane(success ? FailPane : SuccessPane, false);

            _w.Target = ResultW;
            _h.Target = ResultH;
            // A "buh-bump" squish at the moment the state changes.
            _w.V += 500;
            _h.V += 230;

            StopOrbit();
            AnimateIconPop(success);
            AnimateGloss();

            // Each hold is followed by an id check, so a new verify or result arriving during the
            // hold stops this sequence before it collapses or fades the island.
            await Task.Delay(ResultHoldMs);
            if (id != _seqId)
            {
                return;
            }
            // Shrinks back to the small pill but stays visible, with the dot breathing on success.
            CollapseMini(success);

            await Task.Delay(MiniHoldMs);
            if (id != _seqId)
            {
                return;
            }
            await FadeOutAsync(id);
        }

        private async Task RunCollapseAsync(int id)
        {
            // Nothing to collapse when the island is already hidden; the raised id still cancels
            // any pending sequence.
            if (!_islandVisible)
            {
                return;
            }
            StopOrbit();
            ShowPane(VerifyPane, false);
            ShowPane(SuccessPane, false);
            ShowPane(FailPane, false);
            _w.Target = SmallW;
            _h.Target = SmallH;
            // Gives the springs time to shrink to the small pill before the fade starts.
            await Task.Delay(FadeOutMs);
            if (id != _seqId)
            {
                return;
            }
            await FadeOutAsync(id);
        }

        /// <summary>
        /// Restores the neutral shadow and hides all panes while the springs pull the island back
        /// to its small size.
        /// </summary>
        private void CollapseMini(bool successDot)
        {
            Island.Effect = MakeLiftShadow();
            ShowPane(VerifyPane, false);
            ShowPane(SuccessPane, false);
            ShowPane(FailPane, false);
            _w.Target = SmallW;
            _h.Target = SmallH;
            // On failure the dot is left with whatever opacity it already had.
            if (successDot)
            {
                var breathe = new DoubleAnimation(0.45, 1, TimeSpan.FromMilliseconds(1100))
                {
                    AutoReverse = true,
                    RepeatBehavior = RepeatBehavior.Forever
                };
                MiniDot.BeginAnimation(OpacityProperty, breathe);
            }
        }

        private async Task FadeOutAsync(int id)
        {
            var dur = TimeSpan.FromMilliseconds(FadeOutMs);
            var shrink = new CubicEase { EasingMode = EasingMode.EaseIn };
            // Marks the fade so that a result arriving mid-fade pops the island in again instead
            // of updating a vanishing one.
            _fadingOut = true;
            Pop.BeginAnimation(OpacityProperty, new DoubleAnimation(0, dur));
            PopScale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0.55, dur) { EasingFunction = shrink });
            PopScale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(0.55, dur) { EasingFunction = shrink });
            PopTranslate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(16, dur) { EasingFunction = shrink });

            // Waits 30 ms past the animation length so the fade has finished before Root is
            // collapsed.
            await Task.Delay(FadeOutMs + 30);
            // If a newer sequence started during the fade, the island is left visible for it; a
            // BeginVerify or pop-in replaces these fade animations.
            if (id != _seqId)
            {
                return;
            }
            // Resets everything to the hidden state and stops the per-frame work, which only
            // EnsureLoop restarts.
            Root.Visibility = Visibility.Collapsed;
            _islandVisible = false;
            Island.Effect = null;
            MiniDot.BeginAnimation(OpacityProperty, new DoubleAnimation(0, TimeSpan.Zero));
            StopOrbit();
            StopLoop();
        }

        // ------------------------------------------------------------- animations

        private void AnimatePopIn()
        {
            // Opacity comes up in 200 ms while scale rises from 0.4 and the offset drops from 26
            // over 550 ms; the BackEase overshoots past 1 and 0 before settling, giving the pop.
            var dur = TimeSpan.FromMilliseconds(550);
            var pop = new BackEase { Amplitude = 0.65, EasingMode = EasingMode.EaseOut };
            // Clears the fade flag so RunResultAsync no longer treats the island as leaving.
            _fadingOut = false;
            Pop.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(200)));
            PopScale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0.4, 1, dur) { EasingFunction = pop });
            PopScale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(0.4, 1, dur) { EasingFunction = pop });
            PopTranslate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(26, 0, dur) { EasingFunction = pop });
        }

        private void AnimateIconPop(bool success)
        {
            // Only the icon of the pane being shown is popped.
            var target = success ? SuccessIconScale : FailIconScale;
            var dur = TimeSpan.FromMilliseconds(500);
            var ease = new BackEase { Amplitude = 0.7, EasingMode = EasingMode.EaseOut };
            // The 180 ms delay lets the pane start fading in (140 ms delay) before its icon grows
            // from zero.
            var delay = TimeSpan.FromMilliseconds(180);
            target.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(0, 1, dur) { EasingFunction = ease, BeginTime = delay });
            target.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(0, 1, dur) { EasingFunction = ease, BeginTime = delay });
        }

        private void AnimateGloss()
        {
            // Slides the gloss from x = -70 to 322 after 320 ms, a sweep from left of the pill to
            // past its result width of 252.
            var glow = new DoubleAnimation(-70, 322, TimeSpan.FromMilliseconds(900))
            {
                BeginTime = TimeSpan.FromMilliseconds(320),
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut }
            };
            GlossX.BeginAnimation(TranslateTransform.XProperty, glow);
        }

        private async Task RunOrbitAsync(int id)
        {
            // Waits for the grow-in to be mostly done before the comet appears.
            await Task.Delay(400);
            if (id != _seqId || !_islandVisible)
            {
                return;
            }
            _orbitPhase = 0;
            _orbitActive = true;
            OrbitComet.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Moves the comet at a constant speed around a stadium path inset 5 from the island edges
        /// and turns it to face its direction of travel.
        /// </summary>
        private void UpdateOrbit(double w, double h, double dt)
        {
            const double inset = 5.0;
            // halfA and halfB are the inner width and height, each at least 20; rr is half of
            // halfB, so the curved ends are semicircles.
            double halfA = Math.Max(20, w - inset * 2);
            double halfB = Math.Max(20, h - inset * 2);
            double rr = halfB / 2;
            // Example at the verify size 238 × 37.5: halfA = 228, halfB = 27.5, rr = 13.75,
            // straight = 200.5, arc ≈ 43.2, perim ≈ 487.4.
            double straight = halfA - halfB;
            double arc = Math.PI * rr;
            double perim = 2 * straight + 2 * arc;

            // Advancing by perim / 1.7 per second makes one lap take 1.7 s whatever the island
            // size; the modulo wraps the phase back into a single lap.
            _orbitPhase = (_orbitPhase + perim / 1.7 * dt) % perim;
            double s = _orbitPhase;
            double x, y, tangent;
            // The four segments in order are the top edge left to right, the right semicircle, the
            // bottom edge right to left and the left semicircle. Each one starts where the last
            // ended: at s = straight, th = 0 gives x = halfA - rr, y = 0, the end of the top edge.
            if (s < straight)
            {
                x = rr + s; y = 0; tangent = 0;
            }
            else if (s < straight + arc)
            {
                double th = (s - straight) / rr;
                x = halfA - rr + rr * Math.Sin(th);
                y = rr - rr * Math.Cos(th);
                // On the right arc this angle equals th, turning from 0 to π as the comet goes
                // down the right side.
                tangent = Math.Atan2(Math.Sin(th), Math.Cos(th));
            }
            else if (s < 2 * straight + arc)
            {
                x = halfA - rr - (s - straight - arc); y = halfB; tangent = Math.PI;
            }
            else
            {
                double th = (s - 2 * straight - arc) / rr;
                x = rr - rr * Math.Sin(th);
                y = rr + rr * Math.Cos(th);
                // On the left arc the angle is th + π, turning from π back toward 2π, which meets
                // the top edge's angle of 0.
                tangent = Math.Atan2(-Math.Sin(th), -Math.Cos(th));
            }

            var m = Matrix.Identity;
            // Rotation comes first so the comet turns about its own origin, and the translation
            // then places it on the path, offset by the inset.
            m.Rotate(tangent * 180 / Math.PI);
            m.Translate(x + inset, y + inset);
            OrbitMatrix.Matrix = m;
        }

        /// <summary>
        /// Resets the transform as well as hiding the comet, so it does not show up at an old
        /// position when it is next made visible.
        /// </summary>
        private void StopOrbit()
        {
            _orbitActive = false;
            OrbitMatrix.Matrix = Matrix.Identity;
            OrbitComet.Visibility = Visibility.Collapsed;
        }

        private void ShowPane(UIElement pane, bool on, int delayMs = 0)
        {
            // Fading in takes 260 ms after the given delay; fading out takes 150 ms and ignores
            // the delay. With no From value, both animate from the current opacity, so an
            // interrupted fade continues smoothly.
            var anim = new DoubleAnimation(on ? 1 : 0, TimeSpan.FromMilliseconds(on ? 260 : 150))
            {
                BeginTime = TimeSpan.FromMilliseconds(on ? delayMs : 0)
            };
            pane.BeginAnimation(OpacityProperty, anim);
        }

        /// <summary>
        /// Zero depth spreads the colour evenly around the pill as a glow, not as an offset shadow.
        /// </summary>
        private static DropShadowEffect MakeGlow(Color color) => new DropShadowEffect
        {
            Color = color,
            BlurRadius = 28,
            ShadowDepth = 0,
            Opacity = 0.5
        };

        /// <summary>
        /// Direction 270 with depth 3 drops a dark shadow below the pill.
        /// </summary>
        private static DropShadowEffect MakeLiftShadow() => new DropShadowEffect
        {
            Color = Colors.Black,
            BlurRadius = 12,
            ShadowDepth = 3,
            Direction = 270,
            Opacity = 0.35
        };

        /// <summary>
        /// Spinner and dots animate forever from construction and need no frame loop.
        /// </summary>
        private void StartIdleAnimations()
        {
            var spin = new DoubleAnimation(0, 360, TimeSpan.FromMilliseconds(800))
            {
                RepeatBehavior = RepeatBehavior.Forever
            };
            SpinnerRotate.BeginAnimation(RotateTransform.AngleProperty, spin);

            var dots = new[] { Dot1, Dot2, Dot3 };
            for (int i = 0; i < dots.Length; i++)
            {
                // Each dot starts 180 ms after the previous one, so the blinks ripple across the
                // three dots.
                var blink = new DoubleAnimation(0.15, 1, TimeSpan.FromMilliseconds(450))
                {
                    AutoReverse = true,
                    RepeatBehavior = RepeatBehavior.Forever,
                    BeginTime = TimeSpan.FromMilliseconds(i * 180)
                };
                dots[i].BeginAnimation(OpacityProperty, blink);
            }
        }

        // -------------------------------------------------------------- render loop

        private void EnsureLoop()
        {
            // The flag stops the handler from being added to Rendering twice, which would step the
            // springs twice per frame.
            if (_loopRunning)
            {
                return;
            }
            _loopRunning = true;
            // Resetting makes the first frame use a nominal 16 ms step and not the time since the
            // last run.
            _lastFrame = 0;
            CompositionTarget.Rendering += OnFrame;
        }

        /// <summary>
        /// Detaching the handler from the static Rendering event stops the per-frame work.
        /// </summary>
        private void StopLoop()
        {
            if (!_loopRunning)
            {
                return;
            }
            _loopRunning = false;
            CompositionTarget.Rendering -= OnFrame;
        }

        /// <summary>
        /// Runs once per WPF render pass while the loop is attached and turns spring state into
        /// size, squish, clip and orbit.
        /// </summary>
        private void OnFrame(object sender, EventArgs e)
        {
            double t = _clock.Elapsed.TotalSeconds;
            // A long gap is clamped to 33 ms, so after a stall the springs take one bounded step
            // and do not jump.
            double dt = _lastFrame <= 0 ? 0.016 : t - _lastFrame;
            _lastFrame = t;
            dt = Math.Clamp(dt, 0.001, 0.033);

            // Each spring is stepped independently with the same dt.
            _w.Step(dt);
            _h.Step(dt);

            double w = _w.X, h = _h.X;
            Island.Width = w;
            Island.Height = h;

            // "Blow-up" squish: while the border is still racing outward (positive
            // velocity) the thing stretches horizontally and flattens a touch vertically,
            // giving the growing pill real weight and bounce.
            double stretch = Math.Clamp(_w.V * 0.00014, -0.05, 0.09);
            // Example: at a width speed of 420 the stretch is 0.0588, giving ScaleX ≈ 1.059 and
            // ScaleY ≈ 0.968; any speed above about 643 is capped at 0.09.
            IslandScale.ScaleX = 1 + stretch;
            IslandScale.ScaleY = 1 - stretch * 0.55;

            // The radius is half the height, so the ends stay semicircular as the height springs.
            double radius = h / 2;
            Island.CornerRadius = new CornerRadius(radius);
            _clip.Rect = new Rect(0, 0, w, h);
            _clip.RadiusX = radius;
            _clip.RadiusY = radius;

            if (_orbitActive)
            {
                UpdateOrbit(w, h, dt);
            }

            // Once hidden, the loop ends when the width spring is within 0.1 of its target and
            // moving at under 1 per second; the height spring is not checked.
            if (!_islandVisible &&
                Math.Abs(_w.X - _w.Target) < 0.1 && Math.Abs(_w.V) < 1.0)
            {
                StopLoop();
            }
        }

        /// <summary>
        /// The public methods may be called from any thread; all state here is touched only on the
        /// dispatcher thread.
        /// </summary>
        private void RunOnUi(Action action)
        {
            var dispatcher = Dispatcher;
            // On the UI thread the action runs at once, so its effects are in place when the
            // public method returns.
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }
            // From other threads the call returns immediately and the action runs later; queued
            // actions of the same priority run in call order.
            dispatcher.BeginInvoke(action);
        }

        // ---------------------------------------------------------------- spring

        private sealed class Spring
        {
            /// <summary>
            /// Position, velocity and rest target; the control reads and writes V directly to add
            /// velocity kicks.
            /// </summary>
            public double X, V, Target;
            private readonly double _k, _c;

            public Spring(double x, double k, double c)
            {
                X = Target = x;
                _k = k;
                _c = c;
            }

            public void Reset(double v)
            {
                X = Target = v;
                V = 0;
            }

            public void Step(double dt)
            {
                // Damped spring with semi-implicit Euler: velocity is updated first and the new
                // velocity moves the position. Example for width going from 86 to 238 at rest with
                // dt = 0.016: accel = 36480, V ≈ 583.7, X ≈ 95.3.
                double accel = -_k * (X - Target) - _c * V;
                V += accel * dt;
                X += V * dt;
            }
        }
    }

    /// <summary>
    /// Process-wide host for the island. One control is registered here and every
    /// caller drives that same control through these static methods.
    /// </summary>
    public static class DynamicIslandHost
    {
        /// <summary>
        /// A later Register replaces the earlier control; until one is registered, every call does
        /// nothing.
        /// </summary>
        private static DynamicIslandControl _island;

        public static void Register(DynamicIslandControl island)
        {
            try
            {
                _island = island;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The null check skips the call when nothing is registered, and any exception thrown while
        /// calling the control is swallowed so it never reaches the caller.
        /// </summary>
        public static void BeginVerify(string verifyingText)
        {
            try { _island?.BeginVerify(verifyingText); } catch { }
        }

        public static void ShowResult(bool success, string title, string subtitle = null)
        {
            try { _island?.ShowResult(success, title, subtitle); } catch { }
        }

        public static void Collapse()
        {
            try { _island?.Collapse(); } catch { }
        }
    }
}
