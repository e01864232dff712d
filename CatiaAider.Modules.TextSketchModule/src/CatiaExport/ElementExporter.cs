/*
 * Adds already-flattened outline elements to a CATIA 2D sketch through its Factory2D. AddElement
 * picks a path by the element's kind: a polyline becomes a chain of joined lines, and a spline
 * becomes one spline through its control points. Any other element kind adds nothing, and that
 * includes a Bezier piece that was not converted.
 */
using System.Windows;
using MECMOD;
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;

namespace CatiaExport
{
    internal static class ElementExporter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddElement(CatiaAider.Modules.TextSketchModule.Models.IGeomElement a, MECMOD.Factory2D b)
        {
            // Bezier pieces are turned into polylines or splines by GeomTranslator before this.
            switch (a)
            {
                case PolyLine polyLine:
                    AddPolyLine(polyLine, b);
                    break;
                case Spline spline:
                    AddSpline(spline, b);
                    break;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddPolyLine(CatiaAider.Modules.TextSketchModule.Models.PolyLine a, MECMOD.Factory2D b)
        {
            // One line per segment; each segment's end point is the next one's start point, so the
            // outline stays joined.
            var start = b.CreatePoint(a.Points[0].X, a.Points[0].Y);
            // With n points this creates n sketch points and n − 1 lines. For example, three
            // points give three sketch points and two lines. An element with no points throws on
            // the Points[0] index above.
            for (var i = 1; i < a.Points.Length; i++)
            {
                var end = b.CreatePoint(a.Points[i].X, a.Points[i].Y);
                var line = b.CreateLine(a.Points[i - 1].X, a.Points[i - 1].Y, a.Points[i].X, a.Points[i].Y);
                // Assigning the created points as end points ties the line to them. Because start
                // is the previous end, neighbouring lines share one point.
                line.StartPoint = start;
                line.EndPoint = end;
                start = end;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddSpline(CatiaAider.Modules.TextSketchModule.Models.Spline a, MECMOD.Factory2D b)
        {
            // The control points are gathered in one object array, so the spline is created in a
            // single call through all of them, in order.
            var controlPoints = new object[a.Points.Length];
            for (var i = 0; i < a.Points.Length; i++)
                controlPoints[i] = b.CreateControlPoint(a.Points[i].X, a.Points[i].Y);
            b.CreateSpline(controlPoints);
        }
    }
}
