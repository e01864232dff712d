/*
 * Publishes a line visibility string, a pin diameter and a dimension visibility string on a
 * XAML-defined user control as WPF dependency properties. Registration happens once in the static
 * constructor. The wrapper properties only forward to GetValue and SetValue, so any logic added to
 * them is skipped when bindings write the value.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.CreateHolesModule.Controls;

public partial class PinControl : UserControl
{
  static PinControl()
  {
    LineVisibilityProperty = DependencyProperty.Register(nameof(LineVisibility), typeof(string), typeof(PinControl), new PropertyMetadata());
    PinDiameterProperty = DependencyProperty.Register(nameof(PinDiameter), typeof(double), typeof(PinControl), new PropertyMetadata());
    DimensionVisibilityProperty = DependencyProperty.Register(nameof(DimensionVisibility), typeof(string), typeof(PinControl), new PropertyMetadata());
  }

  #region Public And Private Methods

  public PinControl()
  {
    // Builds the element tree from the control's markup, and named elements it declares stay unset
    // until this call returns.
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

  public static readonly DependencyProperty PinDiameterProperty;

  public double PinDiameter
  {
    get => (double)GetValue(PinDiameterProperty);
    set => SetValue(PinDiameterProperty, value);
  }

  public static readonly DependencyProperty DimensionVisibilityProperty;

  public string DimensionVisibility
  {
    get => (string)GetValue(DimensionVisibilityProperty);
    set => SetValue(DimensionVisibilityProperty, value);
  }

  #endregion
}
