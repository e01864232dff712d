/*
 * Defines a lookless control, styled by a default style keyed to MyTbx, that exposes bindable
 * MText and MLabel strings.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.UserControls;

public class MyTbx : ContentControl
{
    static MyTbx()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTbx), new FrameworkPropertyMetadata(typeof(MyTbx)));
    }
    public static readonly DependencyProperty MTextProperty = DependencyProperty.Register(
        nameof(MText), typeof(string), typeof(MyTbx));
    public string MText 
    { 
        get => (string)GetValue(MTextProperty);
        set => SetValue(MTextProperty, value);
    }
    public static readonly DependencyProperty MLabelProperty = DependencyProperty.Register(
        nameof(MLabel), typeof(string), typeof(MyTbx), new PropertyMetadata(""));
    public string MLabel 
    { 
        get => (string)GetValue(MLabelProperty);
        set => SetValue(MLabelProperty, value);
    }
}
