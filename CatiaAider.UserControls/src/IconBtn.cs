/*
 * Declares a lookless control whose look comes from a default style keyed to the IconBtn type. The
 * class only stores values in dependency properties so that the style's template and callers can
 * bind to them: two image sources, a background brush, a command with its parameter, an animation
 * switch, tip and title text, and a PackIconKind icon. No property sets a default value or change
 * callback, so unset ones read as null, false or the enum's zero value.
 */
namespace CatiaAider.UserControls;
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
public class IconBtn : ContentControl
{
    static IconBtn()
    {
        // Without this override the control would use the ContentControl style, and none of these
        // properties would be shown.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(IconBtn), new FrameworkPropertyMetadata(typeof(IconBtn)));
    }

    /// <summary>
    /// Each registered name must match its CLR property. XAML and bindings call GetValue and
    /// SetValue directly, so logic added to these wrappers would not run for them.
    /// </summary>
    public static readonly DependencyProperty GifProperty =
        DependencyProperty.Register("Gif", typeof(ImageSource), typeof(IconBtn));
    public ImageSource Gif
    {
        get { return (ImageSource)GetValue(GifProperty); }
        set { SetValue(GifProperty, value); }
    }
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register("Image", typeof(ImageSource), typeof(IconBtn));
    public ImageSource Image
    {
        get { return (ImageSource)GetValue(ImageProperty); }
        set { SetValue(ImageProperty, value); }
    }
    public static readonly DependencyProperty MyBackgroundProperty = 
        DependencyProperty.Register("MyBackground", typeof(Brush), typeof(IconBtn));
    public Brush MyBackground
    {
        get { return (Brush)GetValue(MyBackgroundProperty); }
        set { SetValue(MyBackgroundProperty, value); }
    }
    public static readonly DependencyProperty CommandParameterProperty = 
        DependencyProperty.Register("CommandParameter", typeof(object), typeof(IconBtn));
    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    public static readonly DependencyProperty CommandProperty = 
        DependencyProperty.Register("Command", typeof(ICommand), typeof(IconBtn));
    /// <summary>
    /// Declared nullable, since it reads as null until a command is set.
    /// </summary>
    public ICommand? Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }
    public static readonly DependencyProperty AnimateProperty =
        DependencyProperty.Register("Animate", typeof(bool), typeof(IconBtn));
    public bool Animate
    {
        get { return (bool)GetValue(AnimateProperty); }
        set { SetValue(AnimateProperty, value); }
    }
    public static readonly DependencyProperty TipProperty =
        DependencyProperty.Register("Tip", typeof(string), typeof(IconBtn));
    public string Tip
    {
        get { return (string)GetValue(TipProperty); }
        set { SetValue(TipProperty, value); }
    }
    public static readonly DependencyProperty TitleProperty = 
        DependencyProperty.Register("Title", typeof(string), typeof(IconBtn));
    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }
    public static readonly DependencyProperty KindProperty =
        DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(IconBtn));
    public PackIconKind Kind
    {
        get { return (PackIconKind)GetValue(KindProperty); }
        set { SetValue(KindProperty, value); }
    }
}
