/*
 * Defines a lookless control, styled by a default style keyed to MyTip, with one bindable string,
 * MyText, that starts as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.UserControls;

public class MyTip:ContentControl
{
    static MyTip()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTip), new FrameworkPropertyMetadata(typeof(MyTip)));
    }
    public static readonly DependencyProperty MyTextProperty = DependencyProperty.Register(
        nameof(MyText), typeof(string), typeof(MyTip));
    public string MyText
    {
        get => (string)GetValue(MyTextProperty) ;
        set => SetValue(MyTextProperty, value);
    }
}
