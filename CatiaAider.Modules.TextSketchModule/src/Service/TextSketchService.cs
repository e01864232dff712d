using System.Linq;
using Point = System.Windows.Point;
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaExport;
using INFITF;
using MECMOD;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// The steps the text, stamp and base-grid jobs share: text to laid-out glyphs, and elements
    /// into a new sketch of the active part.
    /// </summary>
    public static class TextSketchService
    {
        /// <summary>
        /// Outlines, layout (size, spacing, lines, alignment), arrangement, mirror, then rotation
        /// about the sketch origin.
        /// </summary>
        public static Queue<List<IGeomElement>> BuildText(SketchArgs args, TextLayoutParams layout, double rotationDeg, bool mirrorHorizontal, bool mirrorVertical)
        {
            var text = TextGeometryBuilder.Build(args, layout.Arrangement);
            TextLayoutService.ApplyLayout(text.CharGeometries, layout, text.CharSlots, text.CharLineIndexes);
            TextLayoutService.ApplyArrangement(text.CharGeometries, layout);
            TextLayoutService.ApplyMirror(text.CharGeometries, mirrorHorizontal, mirrorVertical);
            if (rotationDeg != 0)
                TextLayoutService.ApplyRotation(text.CharGeometries, rotationDeg, new Point(0, 0));
            return text.CharGeometries;
        }

        /// <summary>
        /// One label text as elements, TextHeight high, with its measurement.
        /// </summary>
        public static BaseGridTextGeometry BuildLabel(int id, string label, BaseGridFontArgs font)
        {
            var elements = StampGeometryBuilder.Text(label, new StampArgs
            {
                Typeface = font.Typeface,
                TextHeight = font.TextHeight,
                CharSpacing = font.CharacterSpacing,
                PointsPerSpline = font.PointsPerSpline,
                UseSmoothing = font.UseSmoothing,
                IsSingleLineFont = font.IsSingleLineFont
            });
            if (elements.Count == 0)
                throw new BaseGridPlanningException(BaseGridErrorCode.MissingGlyph, label);
            var points = elements.SelectMany(e => e.Points).ToList();
            double minU = points.Min(p => p.X), minV = points.Min(p => p.Y);
            return new BaseGridTextGeometry(id, label, elements,
                new BaseGridTextMeasurement(id, points.Max(p => p.X) - minU, points.Max(p => p.Y) - minV, minU, minV));
        }

        /// <summary>
        /// The active part document; CATIA must be connected and show a part.
        /// </summary>
        public static PartDocument ActivePart(INFITF.Application app) =>
            app?.ActiveDocument as PartDocument ?? throw new InvalidOperationException("Open a CATPart in CATIA first.");

        /// <summary>
        /// Lets the user pick one element of the given types; null when the pick is cancelled.
        /// </summary>
        public static SelectedElement Pick(Document document, string message, params object[] types)
        {
            var selection = document.Selection;
            if (selection.SelectElement2(types, message, false) != "Normal" || selection.Count == 0)
                return null;
            var picked = selection.Item(1);
            selection.Clear();
            return picked;
        }

        /// <summary>
        /// A new sketch on the plane, in the part's in-work body (else its main body), holding the
        /// elements; axisData (origin, H and V directions) sets the sketch's axes when given.
        /// </summary>
        public static Sketch WriteToSketch(Part part, Reference plane, IEnumerable<IGeomElement> elements, object[] axisData = null)
        {
            var body = part.InWorkObject as Body ?? part.MainBody;
            var sketch = body.Sketches.Add(plane);
            if (axisData != null)
                sketch.SetAbsoluteAxisData(axisData);
            var factory = sketch.OpenEdition();
            foreach (var element in elements)
                ElementExporter.AddElement(element, factory);
            sketch.CloseEdition();
            part.Update();
            return sketch;
        }
    }
}
