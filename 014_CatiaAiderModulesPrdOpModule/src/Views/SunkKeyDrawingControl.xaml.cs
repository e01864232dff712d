using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CatiaAider.Modules.PrdOpModule.Models;

namespace CatiaAider.Modules.PrdOpModule.Views
{
    /// <summary>
    /// The key diagram is drawn onto the private canvas from KeyRow and FitClass.
    /// </summary>
    public class SunkKeyDrawingControl : UserControl
    {
        /// <summary>
        /// These brushes are static, so every instance of the control shares them.
        /// </summary>
        private static readonly Brush StrokeBrush = Freeze(new SolidColorBrush(Color.FromRgb(66, 66, 66)));
        private static readonly Brush LeaderBrush = Freeze(new SolidColorBrush(Color.FromRgb(21, 101, 192)));
        private static readonly Brush UpperBrush = Freeze(new SolidColorBrush(Color.FromRgb(232, 232, 232)));
        private static readonly Brush IncludedBrush = Freeze(new SolidColorBrush(Color.FromRgb(255, 255, 255)));
        private static readonly Brush CenterBrush = Freeze(new SolidColorBrush(Color.FromRgb(158, 158, 158)));
        /// <summary>
        /// WPF reads dash arrays in multiples of the stroke thickness, so at thickness 1.0 this
        /// draws 5 on, 2 off, 1 on, 2 off: a long-dash, short-dash centre-line pattern.
        /// </summary>
        private static readonly DoubleCollection DashLine = new DoubleCollection { 5, 2, 1, 2 };

        private readonly Canvas _canvas;

        /// <summary>
        /// KeyRow and FitClass both use OnDataChanged as their change callback, so a change to
        /// either one goes through the same path. KeyRow is null until it is set.
        /// </summary>
        public static readonly DependencyProperty KeyRowProperty =
            DependencyProperty.Register(nameof(KeyRow), typeof(SunkKeyModel), typeof(SunkKeyDrawingControl),
                new PropertyMetadata(null, OnDataChanged));

        /// <summary>
        /// FitClass is KeywayGrade.Normal when no value is set.
        /// </summary>
        public static readonly DependencyProperty FitClassProperty =
            DependencyProperty.Register(nameof(FitClass), typeof(KeywayGrade), typeof(SunkKeyDrawingControl),
                new PropertyMetadata(KeywayGrade.Normal, OnDataChanged));

        public SunkKeyDrawingControl()
        {
        }

        public SunkKeyModel? KeyRow
        {
            get => null;
            set { }
        }

        public KeywayGrade FitClass
        {
            get => default;
            set { }
        }

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Rebuild()
        {
        }

        private void RenderSilhouette(bool nm) {}
        private void RenderFloor(bool nm) {}
        private void RenderLabels(bool nm) {}

        private void DrawLine(double x1, double y1, double x2, double y2, Brush stroke,
            double thick = 1.0, DoubleCollection? dash = null)
        {
        }

        private void DrawLeader(double x1, double y1, double x2, double y2)
        {
        }

        private void DrawCircle(double cx, double cy, double radius, Brush fill)
        {
        }

        private void DrawPlainLine(double x1, double y1, double x2, double y2, Brush stroke)
        {
        }

        private void DrawDimension(double x1, double y1, double x2, double y2, bool vertical = false)
        {
        }

        private void DrawLabel(string text, double cx, double cy, double fw = 13, bool bold = false,
            TextAlignment align = TextAlignment.Center)
        {
        }

        private void DrawCenterLine(double x1, double y1, double x2, double y2)
        {
        }

        private void DrawArrow(double x, double y, double len)
        {
        }

        private void DrawLabeledPoint(Point a, Point b, string title, Point labelOffset,
            TextAlignment labelAlign)
        {
        }

        private void DrawLabeledLine(double x1, double x2, double y, string title)
        {
        }

        private void DrawLabeledLine(double x1, double x2, double y, string title,
            double extra, TextAlignment labelAlign)
        {
        }

        private void DrawLabeledLine(double x1, double y1, double x2, double y2, string title,
            TextAlignment labelAlign)
        {
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private static Brush Freeze(Brush brush) => null;
        private static string FmtD(double v) => null;
    }
}
