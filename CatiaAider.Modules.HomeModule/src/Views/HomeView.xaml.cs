/*
 * Hosts a randomly chosen opening effect control in the FxOverlay panel, clipped to a reveal shape
 * that matches the view's size. Two Loaded handlers run in the order they were subscribed: the
 * first creates and adds the effect once, and the second clips the overlay, sizes and centers the
 * effect, then starts it. SizeChanged repeats the clipping and sizing but does not restart
 * playback.
 */
using CatiaAider.Shared;
using CatiaAider.UserControls;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.HomeModule.Views;

public partial class HomeView : UserControl
{
    private OpeningFxBase _selectedFxControl;

    /// <summary>
    /// Each entry builds a new control, so only the effect that is picked gets created.
    /// </summary>
    private static readonly Func<OpeningFxBase>[] _overlayFxFactories = new Func<OpeningFxBase>[]
    {
        () => new BeamSweepFx(),
        () => new CircuitPulseFx(),
        () => new CometOrbitFx(),
        () => new EqualizerBurstFx(),
        () => new GravityCollapseFx(),
        () => new LightningCrackFx(),
        () => new MeteorRainFx(),
        () => new PixelGatherReveal(),
        () => new PixelRocketLaunchFx(),
        () => new RadarSweepFx(),
        () => new ShockwaveRingsFx(),
        () => new TileCascadeFx()
    };

    public HomeView()
    {
        InitializeComponent();
        Loaded += HomeView_Loaded;
        // Subscribed after HomeView_Loaded so that the effect already exists when this handler
        // sizes and plays it.
        Loaded += OnLoadedInitOverlay;
        SizeChanged += OnSizeChangedUpdateOverlay;
    }

    private void HomeView_Loaded(object o, RoutedEventArgs e)
    {
        // 随机选择一个特效动画控件到显示层
        if (_selectedFxControl == null)
        {
            // 生成一个0~数组长度范围内的下标
            var randomIndex = Random.Shared.Next(0, _overlayFxFactories.Length);
            // The null check above means a repeated Loaded keeps the first effect instead of
            // adding another one.
            _selectedFxControl = _overlayFxFactories[randomIndex]();
            FxOverlay.Children.Add(_selectedFxControl);
        }
    }

    /* 加载展示层 */
    private void OnLoadedInitOverlay(object n, EventArgs o)
    {
        UpdateOverlayClip();
        UpdateOverlayFx();
        _selectedFxControl?.Play();
    }

    /* 更新展示层 */
    private void OnSizeChangedUpdateOverlay(object n, SizeChangedEventArgs o)
    {
        UpdateOverlayClip();
        UpdateOverlayFx();
    }

    /* 更新展示层剪贴几何体 */
    private void UpdateOverlayClip()
    {
        // Before layout the size is zero, so the clip is removed rather than built from an empty
        // rectangle.
        if (ActualWidth <= 0 || ActualHeight <= 0)
        {
            FxOverlay.Clip = null;
            return;
        }

        var style = OpeningRevealStyle.CircleClassic;
        var r =  new Rect { X = 0, Y = 0, Width = ActualWidth, Height = ActualHeight }; 
        var g = OpeningRevealGeometryRoot.BuildRevealGeometry(style, r);
        FxOverlay.Clip = g;
    }

    /* 更新特效动画控件尺寸约束及相对父容器位置 */
    private void UpdateOverlayFx()
    {
        if (ActualWidth <= 0 || ActualHeight <= 0 || _selectedFxControl == null)
        {
            return;
        }
        
        var (cx, cy) = this.GetHomeContentCenter();
        _selectedFxControl.Width  = ActualWidth;
        _selectedFxControl.Height = ActualHeight;
        _selectedFxControl.Center = new Point(cx, cy);
        // The radius is the larger side, for example 1200 for a 1200×800 view.
        var radius = Math.Max(ActualWidth, ActualHeight);
        _selectedFxControl.Radius = radius;
    }

    // GetCatiaRealse
    [DllImport(@"EX\CATIAVersionControl\DataTransform.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SecurityCritical, System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.I4)]
    static extern int GetCatiaRealse(IntPtr PA_Acount, ref IntPtr PZ_string);

}
