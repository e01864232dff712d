using System.Linq;
using System.Windows;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// Static class, so it cannot be instantiated and holds no per-instance state.
    /// </summary>
    public static class StampGeometryBuilder
    {
        /// <summary>
        /// One symbol per GdtCharacteristic, in the enum's order.
        /// </summary>
        private const string GdtSymbols = "⏤⏥○⌭⌒⌓∥⊥∠⌖◎⌯↗⌰";

        /// <summary>
        /// The stamp as sketch elements, in mm, its frame's lower left corner at (0, 0), turned by
        /// RotationAngleDeg about that corner. A feature control frame has a cell for the symbol,
        /// the tolerance and each datum given; the other types one cell for Text. Linear text has no
        /// frame; clearance stamps put ValueText (and, for ClearanceDouble, ValueText2) beside the
        /// frame, ClearanceWidth or ClearanceHeight away.
        /// </summary>
        public static List<IGeomElement> Build(StampArgs a)
        {
            var cells = a.Type == StampType.FeatureControlFrame
                ? new[] { GdtSymbols[(int)a.Characteristic].ToString(), (a.UseDiameterPrefix ? "⌀" : "") + a.ToleranceText, a.DatumA, a.DatumB, a.DatumC }
                    .Where((t, i) => i < 2 || !string.IsNullOrEmpty(t)).ToArray()
                : new[] { a.Text };

            var elements = new List<IGeomElement>();
            var widths = new double[cells.Length];
            double x = 0;
            for (var i = 0; i < cells.Length; i++)
            {
                var text = Text(cells[i], a);
                var width = Width(text);
                // The symbol's cell is square.
                widths[i] = a.Type == StampType.FeatureControlFrame && i == 0 ? Math.Max(a.FrameHeight, width + 2 * a.SidePadding) : width + 2 * a.SidePadding;
                elements.AddRange(Move(text, x + (widths[i] - width) / 2, (a.FrameHeight - a.TextHeight) / 2));
                x += widths[i];
            }

            if (a.Type != StampType.Linear)
                elements.AddRange(FrameSegments(widths, a.FrameHeight).Select(s => new PolyLine(new Point(s.X1, s.Y1), new Point(s.X2, s.Y2))));

            var value = Text(a.ValueText, a);
            var baseline = (a.FrameHeight - a.TextHeight) / 2;
            switch (a.Type)
            {
                case StampType.ClearanceUp:
                    elements.AddRange(Move(value, (x - Width(value)) / 2, a.FrameHeight + a.ClearanceHeight));
                    break;
                case StampType.ClearanceLeft:
                    elements.AddRange(Move(value, -a.ClearanceWidth - Width(value), baseline));
                    break;
                case StampType.ClearanceRight:
                    elements.AddRange(Move(value, x + a.ClearanceWidth, baseline));
                    break;
                case StampType.ClearanceDouble:
                    elements.AddRange(Move(value, -a.ClearanceWidth - Width(value), baseline));
                    elements.AddRange(Move(Text(a.ValueText2, a), x + a.ClearanceWidth, baseline));
                    break;
            }

            TextLayoutService.ApplyRotation(new Queue<List<IGeomElement>>(new[] { elements }), a.RotationAngleDeg, new Point(0, 0));
            return elements;
        }

        /// <summary>
        /// The frame of cells of the given widths side by side from x = 0, all of the given height:
        /// the outline (bottom, right, top, left), then one separator between each two cells.
        /// </summary>
        public static List<(double X1, double Y1, double X2, double Y2)> FrameSegments(IReadOnlyList<double> cellWidths, double height)
        {
            var total = cellWidths.Sum();
            var segments = new List<(double X1, double Y1, double X2, double Y2)>
            {
                (0, 0, total, 0), (total, 0, total, height), (total, height, 0, height), (0, height, 0, 0)
            };
            double x = 0;
            for (var i = 0; i < cellWidths.Count - 1; i++)
            {
                x += cellWidths[i];
                segments.Add((x, 0, x, height));
            }
            return segments;
        }

        /// <summary>
        /// The text on one line, baseline at 0 from x = 0, its "0" TextHeight high; CharSpacing is
        /// in outline units (1000 per em).
        /// </summary>
        internal static List<IGeomElement> Text(string text, StampArgs a)
        {
            if (string.IsNullOrEmpty(text))
                return new List<IGeomElement>();
            var glyphs = Glyphs(text, a);
            TextLayoutService.ApplyLayout(glyphs, new TextLayoutParams { TextSize = 1000, TextSpace = a.CharSpacing });
            var elements = glyphs.SelectMany(g => g).ToList();
            var exemplar = Glyphs("0", a).Peek();
            if (elements.Count > 0)
                GeomTranslator.ScaleToMatchTargetSize(a.TextHeight, exemplar.Count > 0 ? exemplar : elements, elements);
            return elements;
        }

        private static Queue<List<IGeomElement>> Glyphs(string text, StampArgs a) =>
            TextGeometryBuilder.Build(new SketchArgs
            {
                TargetTypeface = a.Typeface,
                TargetString = text,
                NumberOfPointsPerCBS = a.PointsPerSpline,
                UseSmoothing = a.UseSmoothing,
                // WPF outlines fall back to another font for the GD&T symbols and "⌀".
                ForceStandardRendering = false
            }).CharGeometries;

        private static double Width(List<IGeomElement> text) =>
            text.Count == 0 ? 0 : GeomTranslator.GetRightBound(text) - GeomTranslator.GetLeftBound(text);

        /// <summary>
        /// Moves the text so that its left edge is at x and its baseline at y.
        /// </summary>
        private static List<IGeomElement> Move(List<IGeomElement> text, double x, double y)
        {
            if (text.Count == 0)
                return text;
            TextLayoutService.Translate(text, x - GeomTranslator.GetLeftBound(text), y);
            return text;
        }
    }
}
