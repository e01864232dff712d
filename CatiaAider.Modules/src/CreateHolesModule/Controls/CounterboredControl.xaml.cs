/*
 * Exposes three bindable settings of a XAML-defined user control as WPF dependency properties: a
 * line visibility string, a header diameter and a dimension visibility string. The static
 * constructor registers them once for the type, the instance constructor loads the markup, and
 * each wrapper property reads or writes the instance's property store.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.CreateHolesModule.Controls;

public partial class CounterboredControl : UserControl
{
  static CounterboredControl()
  {
    // Bare metadata gives no change callback and no explicit default, so the strings read null and
    // the diameter reads 0 until they are set or bound.
    LineVisibilityProperty = DependencyProperty.Register(nameof(LineVisibility), typeof(string), typeof(CounterboredControl), new PropertyMetadata());
    HeaderDiameterProperty = DependencyProperty.Register(nameof(HeaderDiameter), typeof(double), typeof(CounterboredControl), new PropertyMetadata());
    DimensionVisibilityProperty = DependencyProperty.Register(nameof(DimensionVisibility), typeof(string), typeof(CounterboredControl), new PropertyMetadata());
  }

  #region Public And Private Methods

  public CounterboredControl()
  {
    InitializeComponent();
  }

  #endregion

  #region Properties

  public static readonly DependencyProperty LineVisibilityProperty;

  public string LineVisibility
  {
    get => (string)GetValue(LineVisibilityProperty);
    set => SetValue(LineVisibilityProperty, value);
  }

  public static readonly DependencyProperty HeaderDiameterProperty;

  public double HeaderDiameter
  {
    get => (double)GetValue(HeaderDiameterProperty);
    set => SetValue(HeaderDiameterProperty, value);
  }

  public static readonly DependencyProperty DimensionVisibilityProperty;

  public string DimensionVisibility
  {
    get => (string)GetValue(DimensionVisibilityProperty);
    set => SetValue(DimensionVisibilityProperty, value);
  }

  #endregion
}
