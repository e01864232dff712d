/*
 * Defines a content control that adds a string Title and a Material Design PackIconKind icon, both
 * as dependency properties so they can be bound and styled. The static constructor makes WPF look
 * up this control's default template under its own type.
 */
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;

namespace CatiaAider.UserControls
{
    public class BtnIconContent : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(BtnIconContent));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(BtnIconContent));

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        /// <summary>
        /// Without this override the control would inherit ContentControl's style and never apply a
        /// template that shows Title and Kind.
        /// </summary>
        static BtnIconContent()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BtnIconContent),
                new FrameworkPropertyMetadata(typeof(BtnIconContent)));
        }
    }
}
