using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// 文字几何体计算结果
    /// </summary>
    public class TextGeometryResult
    {
        /// <summary>
        /// Dequeuing removes each character group in first-in, first-out order, so groups are
        /// consumed once.
        /// </summary>
        public Queue<List<IGeomElement>> CharGeometries { get; set; }
        public List<int> CharSlots { get; set; }
        public List<int> CharLineIndexes { get; set; }
    }

    public static class TextGeometryBuilder
    {
        /// <summary>
        /// Outline units per em: TextLayoutService scales by TextSize / 1000.
        /// </summary>
        private const double EmUnits = 1000;

        /// <summary>
        /// One glyph per character of args.TargetString, y up, its origin at (0, 0) on the
        /// baseline; a space gives an empty glyph. Lines are counted from the bottom, so the first
        /// line gets the highest slot; vertical text puts each character on a line of its own.
        /// </summary>
        public static TextGeometryResult Build(SketchArgs args, TextArrangement arrangement = TextArrangement.Horizontal)
        {
            var lines = (args.TargetString ?? string.Empty).Replace("\r", string.Empty).Split('\n');
            if (arrangement == TextArrangement.Vertical)
                lines = lines.SelectMany(l => l.Select(c => c.ToString())).ToArray();

            var result = new TextGeometryResult
            {
                CharGeometries = new Queue<List<IGeomElement>>(),
                CharSlots = new List<int>(),
                CharLineIndexes = new List<int>()
            };
            for (var line = 0; line < lines.Length; line++)
            {
                foreach (var c in lines[line])
                {
                    result.CharGeometries.Enqueue(char.IsWhiteSpace(c) ? new List<IGeomElement>() : BuildGlyph(args, c));
                    result.CharSlots.Add(lines.Length - 1 - line);
                    result.CharLineIndexes.Add(lines.Length - 1 - line);
                }
            }
            return result;
        }

        /// <summary>
        /// The glyph's outline through GDI (standard rendering) or WPF, as polylines or, with
        /// smoothing, splines.
        /// </summary>
        private static List<IGeomElement> BuildGlyph(SketchArgs args, char c)
        {
            List<IGeomElement> outline;
            double offset;
            if (args.ForceStandardRendering)
            {
                // GDI outlines come y down with the baseline at 0.
                outline = GeoElemensHelper.GetGlyphElements(args.TargetTypeface, EmUnits, c);
                offset = -1;
            }
            else
            {
                var text = new FormattedText(c.ToString(), CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    args.TargetTypeface, EmUnits, Brushes.Black, 1.0);
                outline = GeomTranslator.GetGeomElements(PathGeometry.CreateFromGeometry(text.BuildGeometry(new Point(0, 0))), 0);
                offset = text.Baseline - 1;
            }
            if (outline == null || outline.Count == 0)
                return new List<IGeomElement>();

            // Flipped to y up and moved so that the baseline is at 0.
            return args.UseSmoothing
                ? GeomTranslator.FinalizeWithSmoothing(outline, offset, args.NumberOfPointsPerCBS)
                : GeomTranslator.FinalizeExact(outline, offset, args.NumberOfPointsPerCBS);
        }
    }
}
