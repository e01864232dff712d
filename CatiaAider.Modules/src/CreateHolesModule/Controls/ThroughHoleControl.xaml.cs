/*
 * Attaches a line visibility string, a through-hole diameter and a dimension visibility string to
 * a XAML-defined user control as WPF dependency properties registered once per type.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.CreateHolesModule.Controls;

public partial class ThroughHoleControl : UserControl
{
  static ThroughHoleControl()
  {
    LineVisibilityProperty = DependencyProperty.Register(nameof(LineVisibility), typeof(string), typeof(ThroughHoleControl), new PropertyMetadata());
    ThroughHoleDiameterProperty = DependencyProperty.Register(nameof(ThroughHoleDiameter), typeof(double), typeof(ThroughHoleControl), new PropertyMetadata());
    // Each name passed through nameof must match its wrapper property, because XAML binding and
    // styling find the property by its registered name.
    DimensionVisibilityProperty = DependencyProperty.Register(nameof(DimensionVisibility), typeof(string), typeof(ThroughHoleControl), new PropertyMetadata());
  }

  #region Public And Private Methods

  public ThroughHoleControl()
  {
    InitializeComponent();
  }

  #endregion

  #region Properties

  public static readonly DependencyProperty LineVisibilityProperty;

  public string LineVisibility
  {
    // Visibility is held as a string rather than a Visibility value, so any mapping to real
    // visibility happens outside this code.
    get => (string)GetValue(LineVisibilityProperty);
    set => SetValue(LineVisibilityProperty, value);
  }

  public static readonly DependencyProperty ThroughHoleDiameterProperty;

  public double ThroughHoleDiameter
  {
    get => (double)GetValue(ThroughHoleDiameterProperty);
    set => SetValue(ThroughHoleDiameterProperty, value);
  }

  public static readonly DependencyProperty DimensionVisibilityProperty;

  public string DimensionVisibility
  {
    get => (string)GetValue(DimensionVisibilityProperty);
    set => SetValue(DimensionVisibilityProperty, value);
  }

  #endregion
}
