/*
 * Draws a to-scale cross-section of a shaft, hub and sunk key on a Canvas that is the control's
 * content, then dimensions it with the key row's sizes and the tolerances of the chosen fit class.
 * Rebuild clears the canvas and redraws everything; it runs on Loaded and whenever KeyRow or
 * FitClass changes. Rebuild first sets _key, _scale, _cx and _cy, which the helpers X, Y and R and
 * all Render methods read, so those helpers only make sense after that setup. Model sizes are
 * millimetres with y pointing up; the drawing primitives turn them into Line, Ellipse and
 * TextBlock children of the canvas.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CatiaAider.Modules.PrdOpModule.Models;

namespace CatiaAider.Modules.PrdOpModule.Views
{
    public class SunkKeyDrawingControl : UserControl
    {
        /// <summary>
        /// Frozen brushes cannot change afterwards and can be shared by every instance of the
        /// control.
        /// </summary>
        private static readonly Brush StrokeBrush = Freeze(new SolidColorBrush(Color.FromRgb(66, 66, 66)));
        private static readonly Brush LeaderBrush = Freeze(new SolidColorBrush(Color.FromRgb(21, 101, 192)));
        private static readonly Brush UpperBrush = Freeze(new SolidColorBrush(Color.FromRgb(232, 232, 232)));
        private static readonly Brush IncludedBrush = Freeze(new SolidColorBrush(Color.FromRgb(255, 255, 255)));
        private static readonly Brush CenterBrush = Freeze(new SolidColorBrush(Color.FromRgb(158, 158, 158)));
        /// <summary>
        /// Dash values are multiples of the stroke thickness: a dash of 5, a gap of 2, a dot of 1
        /// and a gap of 2, giving a dash-dot centre line.
        /// </summary>
        private static readonly DoubleCollection DashLine = new DoubleCollection { 5, 2, 1, 2 };

        /// <summary>
        /// ClipToBounds cuts off any line or label that falls outside the control.
        /// </summary>
        private readonly Canvas _canvas;

        /// <summary>
        /// A null KeyRow draws the placeholder outline; any change triggers a full Rebuild through
        /// OnDataChanged.
        /// </summary>
        public static readonly DependencyProperty KeyRowProperty =
            DependencyProperty.Register(nameof(KeyRow), typeof(SunkKeyModel), typeof(SunkKeyDrawingControl),
                new PropertyMetadata(null, OnDataChanged));

        /// <summary>
        /// FitClass only changes the tolerance texts and the fit label, yet it still triggers a
        /// full redraw.
        /// </summary>
        public static readonly DependencyProperty FitClassProperty =
            DependencyProperty.Register(nameof(FitClass), typeof(KeywayGrade), typeof(SunkKeyDrawingControl),
                new PropertyMetadata(KeywayGrade.Normal, OnDataChanged));

        /// <summary>Pixels per millimetre and the shaft centre of the current drawing.</summary>
        private double _scale, _cx, _cy;
        /// <summary>
        /// Assigned by Rebuild before any reader runs, which is why the null-forgiving initializer
        /// is enough.
        /// </summary>
        private SunkKeyModel _key = null!;

        public SunkKeyDrawingControl()
        {
            _canvas = new Canvas { ClipToBounds = true };
            Content = _canvas;
            Loaded += OnLoaded;
        }

        public SunkKeyModel? KeyRow
        {
            get => (SunkKeyModel?)GetValue(KeyRowProperty);
            set => SetValue(KeyRowProperty, value);
        }

        public KeywayGrade FitClass
        {
            get => (KeywayGrade)GetValue(FitClassProperty);
            set => SetValue(FitClassProperty, value);
        }

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SunkKeyDrawingControl)d).Rebuild();
        }

        /// <summary>
        /// Draws the section through shaft, hub and key to scale for the middle of the key's shaft
        /// range. Without a key row (nm) the outline of the 8 × 7 row is drawn without numbers.
        /// </summary>
        private void Rebuild()
        {
            // Clearing first makes each rebuild replace the previous drawing instead of adding to
            // it.
            _canvas.Children.Clear();
            bool nm = KeyRow == null;
            _key = KeyRow ?? SunkKeyModel.Catalog[6];
            // Before layout ActualWidth and ActualHeight are 0, because a property change can
            // arrive before the control is measured, so a default 320 × 260 area is used.
            double width = ActualWidth > 0 ? ActualWidth : 320, height = ActualHeight > 0 ? ActualHeight : 260;
            // The shaft radius fills 30% of the smaller side; for a row with DMin 22 and DMax 30
            // in the default area, R = 13 mm and the scale is 260 × 0.3 / 13 = 6 px per mm.
            _scale = Math.Min(width, height) * 0.3 / R;
            _cx = width / 2;
            // The centre sits 62% of the way down, leaving room above for the title and the
            // hub-depth dimension.
            _cy = height * 0.62;
            RenderSilhouette(nm);
            RenderFloor(nm);
            RenderLabels(nm);
        }

        private double X(double mm) => _cx + mm * _scale;
        /// <summary>
        /// Canvas y grows downward, so millimetres above the centre are subtracted; Y(R) is the top
        /// of the shaft.
        /// </summary>
        private double Y(double mm) => _cy - mm * _scale;
        /// <summary>
        /// Radius from the mean of the shaft range: (DMin + DMax) / 2 is a diameter, so dividing by
        /// 4 gives the radius, 13 for 22 and 30.
        /// </summary>
        private double R => (_key.DMin + _key.DMax) / 4.0;

        /// <summary>Hub, shaft, centre lines and the key itself.</summary>
        private void RenderSilhouette(bool nm)
        {
            // The key's bottom lies on the shaft keyway floor at R − ShaftDepth above the centre,
            // and its top lies Height above that.
            double r = R * _scale, half = _key.Width / 2, bottom = R - _key.ShaftDepth;
            // The canvas draws children in the order they are added, so the hub disc goes first,
            // the shaft disc covers its middle, and the lines are drawn on top.
            DrawCircle(_cx, _cy, 1.6 * r, UpperBrush);
            DrawCircle(_cx, _cy, r, IncludedBrush);
            DrawCenterLine(_cx - 1.8 * r, _cy, _cx + 1.8 * r, _cy);
            DrawCenterLine(_cx, _cy - 1.8 * r, _cx, _cy + 1.8 * r);
            DrawLine(X(-half), Y(bottom), X(half), Y(bottom), StrokeBrush, 1.5);
            DrawLine(X(-half), Y(bottom + _key.Height), X(half), Y(bottom + _key.Height), StrokeBrush, 1.5);
            DrawLine(X(-half), Y(bottom), X(-half), Y(bottom + _key.Height), StrokeBrush, 1.5);
            DrawLine(X(half), Y(bottom), X(half), Y(bottom + _key.Height), StrokeBrush, 1.5);
        }

        /// <summary>The keyway floors: t1 into the shaft, t2 into the hub, with their side walls.</summary>
        private void RenderFloor(bool nm)
        {
            // surface is the height at which a keyway side wall meets the shaft circle, from x² +
            // y² = R²; for R 13 and half-width 4 it is √153 ≈ 12.37.
            double half = _key.Width / 2, surface = Math.Sqrt(R * R - half * half);
            foreach (var x in new[] { -half, half })
            {
                // Each side wall is drawn in two parts, from the shaft floor to the shaft surface
                // and from there to the hub floor at R + HubDepth.
                DrawPlainLine(X(x), Y(R - _key.ShaftDepth), X(x), Y(surface), StrokeBrush);
                DrawPlainLine(X(x), Y(surface), X(x), Y(R + _key.HubDepth), StrokeBrush);
            }
            DrawPlainLine(X(-half), Y(R - _key.ShaftDepth), X(half), Y(R - _key.ShaftDepth), StrokeBrush);
            DrawPlainLine(X(-half), Y(R + _key.HubDepth), X(half), Y(R + _key.HubDepth), StrokeBrush);
        }

        /// <summary>Key size, width tolerances of the fit class, depths and the shaft range.</summary>
        private void RenderLabels(bool nm)
        {
            // Without a key row only a dash stands in for the title, and no dimensions are drawn.
            if (nm)
            {
                DrawLabel("—", _cx, 14);
                return;
            }
            double half = _key.Width / 2, left = X(-half), right = X(half);
            DrawLabel($"{_key.Designation}   d {_key.ShaftRange}", _cx, 12, 13, true);
            // The width dimension sits 14 px above the hub floor and carries the hub-side b2
            // tolerance for the current fit class.
            DrawLabeledLine(left, right, Y(R + _key.HubDepth) - 14, $"b {FmtD(_key.Width)} {_key.GetB2Tolerance(FitClass)}");
            // The leader runs from the middle of the shaft keyway's left wall down and to the left
            // by 40 px to the b1 tolerance text.
            DrawLabeledPoint(new Point(left, Y(R - _key.ShaftDepth / 2)), new Point(left - 40, Y(R - _key.ShaftDepth / 2) + 40),
                $"{_key.GetB1Tolerance(FitClass)}", new Point(-4, 0), TextAlignment.Right);
            // The fourth argument is a double, so this call resolves to the vertical overload; t1
            // spans from the shaft surface at R down to the keyway floor.
            DrawLabeledLine(right + 16, Y(R), right + 16, Y(R - _key.ShaftDepth), $"t1 {FmtD(_key.ShaftDepth)} {_key.T1T2Tolerance}", TextAlignment.Left);
            DrawLabeledLine(right + 16, Y(R + _key.HubDepth), right + 16, Y(R), $"t2 {FmtD(_key.HubDepth)}", TextAlignment.Left);
            DrawLabeledLine(left - 16, Y(R - _key.ShaftDepth + _key.Height), left - 16, Y(R - _key.ShaftDepth), $"h {FmtD(_key.Height)}", TextAlignment.Right);
            // Here the fourth argument is a string, so the horizontal overload is used: the fit
            // class name spans the shaft diameter 14 px below the bottom of the shaft circle.
            DrawLabeledLine(X(-R), X(R), Y(-R) + 14, $"{FitClass}", 0, TextAlignment.Center);
        }

        private void DrawLine(double x1, double y1, double x2, double y2, Brush stroke,
            double thick = 1.0, DoubleCollection? dash = null)
        {
            // A null dash array draws a solid line.
            _canvas.Children.Add(new Line
            {
                X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = stroke, StrokeThickness = thick, StrokeDashArray = dash
            });
        }

        private void DrawLeader(double x1, double y1, double x2, double y2)
        {
            DrawLine(x1, y1, x2, y2, LeaderBrush, 0.8);
        }

        private void DrawCircle(double cx, double cy, double radius, Brush fill)
        {
            var ellipse = new Ellipse { Width = 2 * radius, Height = 2 * radius, Fill = fill, Stroke = StrokeBrush };
            Canvas.SetLeft(ellipse, cx - radius);
            // The Canvas positions an ellipse by its top-left corner, so the centre is offset by
            // the radius.
            Canvas.SetTop(ellipse, cy - radius);
            _canvas.Children.Add(ellipse);
        }

        private void DrawPlainLine(double x1, double y1, double x2, double y2, Brush stroke)
        {
            DrawLine(x1, y1, x2, y2, stroke);
        }

        /// <summary>A dimension line with arrows (vertical) or end ticks (horizontal) at both ends.</summary>
        private void DrawDimension(double x1, double y1, double x2, double y2, bool vertical = false)
        {
            DrawLeader(x1, y1, x2, y2);
            if (vertical)
            {
                // The arrows point outward: the top arrow has its tip at the smaller y and points
                // up, and the bottom arrow has its tip at the larger y and points down.
                DrawArrow(x1, Math.Min(y1, y2), -6);
                DrawArrow(x2, Math.Max(y1, y2), 6);
                return;
            }
            // Horizontal ends get short 45° ticks, 6 px across, instead of arrows.
            DrawLeader(x1 - 3, y1 + 3, x1 + 3, y1 - 3);
            DrawLeader(x2 - 3, y2 + 3, x2 + 3, y2 - 3);
        }

        private void DrawLabel(string text, double cx, double cy, double fw = 13, bool bold = false,
            TextAlignment align = TextAlignment.Center)
        {
            var label = new TextBlock { Text = text, FontSize = fw, FontWeight = bold ? FontWeights.Bold : FontWeights.Normal, Foreground = StrokeBrush };
            // Measuring with unlimited space gives the text's natural size before it is on the
            // canvas, which the alignment below needs.
            label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double w = label.DesiredSize.Width;
            // Left puts the text's left edge at cx, Right puts its right edge at cx, and Center
            // puts its middle there; vertically the text is always centred on cy.
            Canvas.SetLeft(label, align == TextAlignment.Left ? cx : align == TextAlignment.Right ? cx - w : cx - w / 2);
            Canvas.SetTop(label, cy - label.DesiredSize.Height / 2);
            _canvas.Children.Add(label);
        }

        private void DrawCenterLine(double x1, double y1, double x2, double y2)
        {
            DrawLine(x1, y1, x2, y2, CenterBrush, 1.0, DashLine);
        }

        /// <summary>A short vertical arrow ending at (x, y), pointing down for a positive len, up for a negative one.</summary>
        private void DrawArrow(double x, double y, double len)
        {
            // The head is capped at 4 px and keeps the sign of len, so the barbs always open back
            // along the shaft of the arrow.
            double head = Math.Sign(len) * Math.Min(4, Math.Abs(len));
            DrawLeader(x, y - len, x, y);
            DrawLeader(x - 3, y - head, x, y);
            DrawLeader(x + 3, y - head, x, y);
        }

        private void DrawLabeledPoint(Point a, Point b, string title, Point labelOffset,
            TextAlignment labelAlign)
        {
            DrawLeader(a.X, a.Y, b.X, b.Y);
            // A 2 px dot marks the point the leader refers to.
            DrawCircle(a.X, a.Y, 2, LeaderBrush);
            DrawLabel(title, b.X + labelOffset.X, b.Y + labelOffset.Y, 12, false, labelAlign);
        }

        private void DrawLabeledLine(double x1, double x2, double y, string title)
        {
            DrawLabeledLine(x1, x2, y, title, 0, TextAlignment.Center);
        }

        /// <summary>A horizontal dimension; the title sits above it, or extra beyond its left or right end.</summary>
        private void DrawLabeledLine(double x1, double x2, double y, string title,
            double extra, TextAlignment labelAlign)
        {
            DrawDimension(x1, y, x2, y);
            // The label goes extra px beyond the right end for Left, beyond the left end for
            // Right, and at the midpoint for Center, always 10 px above the line.
            double x = labelAlign == TextAlignment.Left ? x2 + extra : labelAlign == TextAlignment.Right ? x1 - extra : (x1 + x2) / 2;
            DrawLabel(title, x, y - 10, 12, false, labelAlign);
        }

        /// <summary>A vertical dimension with the title beside its middle.</summary>
        private void DrawLabeledLine(double x1, double y1, double x2, double y2, string title,
            TextAlignment labelAlign)
        {
            DrawDimension(x1, y1, x2, y2, true);
            // The label is shifted 6 px away from the line on the side it extends toward.
            double offset = labelAlign == TextAlignment.Left ? 6 : labelAlign == TextAlignment.Right ? -6 : 0;
            DrawLabel(title, (x1 + x2) / 2 + offset, (y1 + y2) / 2, 12, false, labelAlign);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Property callbacks fire only on a change, so this call draws the control even when
            // both properties keep their defaults.
            Rebuild();
        }

        private static Brush Freeze(Brush brush)
        {
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Up to two decimals in the invariant culture, so the decimal mark is always a point: 8
        /// becomes "8" and 3.30 becomes "3.3".
        /// </summary>
        private static string FmtD(double v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
