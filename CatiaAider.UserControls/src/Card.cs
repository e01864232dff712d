/*
 * Defines a content control for a titled card with a Material Design icon, a width and an expanded
 * state, all as bindable dependency properties. The static constructor points the default style
 * lookup at this type so a theme template can lay these values out around the content.
 */
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;

namespace CatiaAider.UserControls
{
    public class Card : ContentControl
    {
        /// <summary>
        /// The width is kept as a string, not a double, so any conversion or use of it is left to
        /// the template that binds it.
        /// </summary>
        public static readonly DependencyProperty CardWidthProperty =
            DependencyProperty.Register("CardWidth", typeof(string), typeof(Card));

        public string CardWidth
        {
            get { return (string)GetValue(CardWidthProperty); }
            set { SetValue(CardWidthProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Card));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(Card));

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        /// <summary>
        /// Whether the card shows its content below the title; collapsed cards show the title only.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(Card), new PropertyMetadata(true));

        /// <summary>
        /// Unlike the other properties this one has an explicit default of true, so a card is
        /// expanded unless told otherwise.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Makes WPF resolve the default style keyed by Card instead of the inherited
        /// ContentControl style.
        /// </summary>
        static Card()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Card),
                new FrameworkPropertyMetadata(typeof(Card)));
        }
    }
}
