/*
 * Defines a lookless control whose default style is keyed to MyTog and which exposes bindable
 * MText, MIsCheck and MTip values to its template.
 */
namespace CatiaAider.UserControls;

using System.Windows;
using System.Windows.Controls;

public class MyTog : ContentControl
{
    static MyTog()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTog), new FrameworkPropertyMetadata(typeof(MyTog)));
    }
    public static readonly DependencyProperty MTextProperty =
        DependencyProperty.Register(nameof(MText), typeof(string), typeof(MyTog));
    public string MText 
    {
        get => (string)GetValue(MTextProperty);
        set => SetValue(MTextProperty, value);
    }
    
    public static readonly DependencyProperty MIsCheckProperty =
        DependencyProperty.Register(nameof(MIsCheck), typeof(bool),typeof(MyTog));
    public bool MIsCheck
    {
        get => (bool)GetValue(MIsCheckProperty);
        set => SetValue(MIsCheckProperty, value);
    }
    public static readonly DependencyProperty MTipProperty =
        DependencyProperty.Register(nameof(MTip), typeof(string), typeof(MyTog));

    public string MTip
    {
        get => (string)GetValue(MTipProperty); 
        set => SetValue(MTipProperty, value);
    }
}
