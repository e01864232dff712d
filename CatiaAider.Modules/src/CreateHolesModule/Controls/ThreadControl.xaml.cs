/*
 * Gives a XAML-defined user control three dependency properties: a line visibility string, a
 * thread diameter and a dimension visibility string. Their values live in each instance's property
 * store rather than in fields. The static constructor runs the registrations before the wrapper
 * properties first touch the static fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.Modules.CreateHolesModule.Controls;

public partial class ThreadControl : UserControl
{
  static ThreadControl()
  {
    LineVisibilityProperty = DependencyProperty.Register(nameof(LineVisibility), typeof(string), typeof(ThreadControl), new PropertyMetadata());
    ThreadDiameterProperty = DependencyProperty.Register(nameof(ThreadDiameter), typeof(double), typeof(ThreadControl), new PropertyMetadata());
    DimensionVisibilityProperty = DependencyProperty.Register(nameof(DimensionVisibility), typeof(string), typeof(ThreadControl), new PropertyMetadata());
  }

  #region Public And Private Methods

  public ThreadControl()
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

  public static readonly DependencyProperty ThreadDiameterProperty;

  public double ThreadDiameter
  {
    // The unboxing cast needs a double, and registering the property as typeof(double) makes
    // SetValue reject any other type.
    get => (double)GetValue(ThreadDiameterProperty);
    set => SetValue(ThreadDiameterProperty, value);
  }

  public static readonly DependencyProperty DimensionVisibilityProperty;

  public string DimensionVisibility
  {
    get => (string)GetValue(DimensionVisibilityProperty);
    set => SetValue(DimensionVisibilityProperty, value);
  }

  #endregion
}
