/*
 * Defines a WPF user control that holds hole-layout dimension values as dependency properties:
 * four doubles for distances and spacing, and five strings for the visibility of individual
 * dimension marks. Each CLR property only forwards to GetValue and SetValue, so values set through
 * bindings, styles or code all land in the same property store. The doubles start at 0 and the
 * strings at null. No callback, coercion or validation is registered, so negative or NaN values
 * are stored as given.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.CreateHolesModule.Controls;

/// <summary>
/// 孔位尺寸示意块
/// </summary>
public partial class BlockControl : UserControl
{
    /// <summary>
    /// Registered with default 0 and no change callback, so the control reacts to a new value only
    /// through whatever reads it from the property store. The other three double properties below
    /// follow the same pattern.
    /// </summary>
    public static readonly DependencyProperty DistanceToSideEdgeProperty =
        DependencyProperty.Register(nameof(DistanceToSideEdge), typeof(double), typeof(BlockControl), new PropertyMetadata(0d));

    public static readonly DependencyProperty DistanceToStartEdgeProperty =
        DependencyProperty.Register(nameof(DistanceToStartEdge), typeof(double), typeof(BlockControl), new PropertyMetadata(0d));

    public static readonly DependencyProperty HoleSpaceProperty =
        DependencyProperty.Register(nameof(HoleSpace), typeof(double), typeof(BlockControl), new PropertyMetadata(0d));

    public static readonly DependencyProperty SpaceOnStartDirectionProperty =
        DependencyProperty.Register(nameof(SpaceOnStartDirection), typeof(double), typeof(BlockControl), new PropertyMetadata(0d));

    /// <summary>
    /// Typed as string rather than Visibility, with a null default; any string is accepted and
    /// stored unchanged. The other four visibility properties are registered the same way.
    /// </summary>
    public static readonly DependencyProperty SecondDimensionVisibilityProperty =
        DependencyProperty.Register(nameof(SecondDimensionVisibility), typeof(string), typeof(BlockControl), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ThirdDimensionVisibilityProperty =
        DependencyProperty.Register(nameof(ThirdDimensionVisibility), typeof(string), typeof(BlockControl), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ForthDimensionVisibilityProperty =
        DependencyProperty.Register(nameof(ForthDimensionVisibility), typeof(string), typeof(BlockControl), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty VerDimensionVisibilityProperty =
        DependencyProperty.Register(nameof(VerDimensionVisibility), typeof(string), typeof(BlockControl), new PropertyMetadata(default(string)));

    public static readonly DependencyProperty TwoHoleSpaceDimensionVisibilityProperty =
        DependencyProperty.Register(nameof(TwoHoleSpaceDimensionVisibility), typeof(string), typeof(BlockControl), new PropertyMetadata(default(string)));

    public BlockControl()
    {
        // Loads the control's markup-defined content; it must run before any named child elements
        // are used.
        InitializeComponent();
    }

    public double DistanceToSideEdge
    {
        // Getters and setters must stay plain GetValue/SetValue calls, because WPF bindings and
        // animations write the dependency property directly and skip these wrappers, so logic
        // added here would not run for them.
        get => (double)GetValue(DistanceToSideEdgeProperty);
        set => SetValue(DistanceToSideEdgeProperty, value);
    }

    public double DistanceToStartEdge
    {
        get => (double)GetValue(DistanceToStartEdgeProperty);
        set => SetValue(DistanceToStartEdgeProperty, value);
    }

    public double HoleSpace
    {
        get => (double)GetValue(HoleSpaceProperty);
        set => SetValue(HoleSpaceProperty, value);
    }

    public double SpaceOnStartDirection
    {
        get => (double)GetValue(SpaceOnStartDirectionProperty);
        set => SetValue(SpaceOnStartDirectionProperty, value);
    }

    public string SecondDimensionVisibility
    {
        get => (string)GetValue(SecondDimensionVisibilityProperty);
        set => SetValue(SecondDimensionVisibilityProperty, value);
    }

    public string ThirdDimensionVisibility
    {
        get => (string)GetValue(ThirdDimensionVisibilityProperty);
        set => SetValue(ThirdDimensionVisibilityProperty, value);
    }

    public string ForthDimensionVisibility
    {
        get => (string)GetValue(ForthDimensionVisibilityProperty);
        set => SetValue(ForthDimensionVisibilityProperty, value);
    }

    public string VerDimensionVisibility
    {
        get => (string)GetValue(VerDimensionVisibilityProperty);
        set => SetValue(VerDimensionVisibilityProperty, value);
    }

    public string TwoHoleSpaceDimensionVisibility
    {
        get => (string)GetValue(TwoHoleSpaceDimensionVisibilityProperty);
        set => SetValue(TwoHoleSpaceDimensionVisibilityProperty, value);
    }
}
