/*
 * Turns glyph outlines into element lists and prepares them for export. GetGeomElements walks a
 * WPF PathGeometry into polylines and cubic Bezier pieces, converting quadratic pieces to cubic.
 * The scale methods multiply every point in place about the origin. FinalizeExact and
 * FinalizeWithSmoothing sample each Bezier into a polyline, or into splines merged end to end, and
 * then pass the list through Finalize. Point comparisons throughout use PointsEqual's
 * per-coordinate tolerance of 1e-9.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    public static class GeomTranslator
    {
        static GeomTranslator()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetLinePointsWithSmooth(List<IGeomElement> geomElements, int numPointsPerCBS)
        {
            // Each Bezier piece becomes a spline through its end points and numPointsPerCBS - 2
            // points between; pieces that run on from the previous spline join it.
            var result = new List<IGeomElement>();
            foreach (var element in geomElements)
            {
                // Elements that are not Bezier pieces pass through as the same objects, not
                // copies.
                IGeomElement next = element is CubicBezierSpline cbs
                    ? new Spline(SamplePoints(cbs, numPointsPerCBS))
                    : element;
                // A spline merges only with the spline directly before it in result, and only when
                // that one ends where this one starts. A polyline in between starts a new spline.
                if (next is Spline spline && result.Count > 0 && result[^1] is Spline previous && ElementsTouch(previous, spline))
                    result[^1] = Spline.Merge(previous, spline);
                else
                    result.Add(next);
            }
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetLinePoints(List<IGeomElement> geomElements, int numPointsPerCBS)
        {
            // Each Bezier piece becomes a polyline through its end points and numPointsPerCBS - 2
            // points between.
            var result = new List<IGeomElement>();
            foreach (var element in geomElements)
            {
                // Non-Bezier elements are added as the same objects, so later in-place changes
                // reach the input list's elements too.
                result.Add(element is CubicBezierSpline cbs ? new PolyLine(SamplePoints(cbs, numPointsPerCBS)) : element);
            }
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetGeomElements(PathGeometry pathGeometry, double offset)
        {
            // WPF outlines: each figure is a closed contour of line and Bezier segments, y down.
            var result = new List<IGeomElement>();
            foreach (var figure in pathGeometry.Figures)
            {
                // Each segment starts where the previous one ended, so current carries the pen
                // position through the figure.
                var current = figure.StartPoint;
                foreach (var segment in figure.Segments)
                {
                    switch (segment)
                    {
                        case LineSegment line:
                            result.Add(new PolyLine(current, line.Point));
                            current = line.Point;
                            break;
                        case PolyLineSegment poly:
                            result.Add(new PolyLine(current, poly.Points.ToArray()));
                            current = poly.Points[^1];
                            break;
                        case BezierSegment bezier:
                            result.Add(new CubicBezierSpline(current, bezier.Point1, bezier.Point2, bezier.Point3));
                            current = bezier.Point3;
                            break;
                        case PolyBezierSegment polyBezier:
                            // PolyBezier points come in threes: two controls, then the end point.
                            // The condition i + 2 < Count stops before an incomplete group.
                            for (var i = 0; i + 2 < polyBezier.Points.Count; i += 3)
                            {
                                result.Add(new CubicBezierSpline(current, polyBezier.Points[i], polyBezier.Points[i + 1], polyBezier.Points[i + 2]));
                                current = polyBezier.Points[i + 2];
                            }
                            break;
                        case QuadraticBezierSegment quad:
                            result.Add(QuadraticToCubic(current, quad.Point1, quad.Point2));
                            current = quad.Point2;
                            break;
                        case PolyQuadraticBezierSegment polyQuad:
                            // Points come in pairs here: the control, then the end point.
                            for (var i = 0; i + 1 < polyQuad.Points.Count; i += 2)
                            {
                                result.Add(QuadraticToCubic(current, polyQuad.Points[i], polyQuad.Points[i + 1]));
                                current = polyQuad.Points[i + 1];
                            }
                            break;
                    }
                }
                // A closed figure whose last segment stops short of its start gets a closing line;
                // an open figure gets none.
                if (figure.IsClosed && current != figure.StartPoint)
                    result.Add(new PolyLine(current, figure.StartPoint));
            }
            // x moves by offset, so glyphs built one by one can be set side by side.
            TextLayoutService.Translate(result, offset, 0);
            return result;
        }
        /// <summary>
        /// Only elements of the same runtime type can match, and their points must agree in order
        /// or in reverse. For example, a line A→B matches a line B→A.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ElementsMatch(IGeomElement a, IGeomElement b)
        {
            // The same kind through the same points, in either direction.
            return a.GetType() == b.GetType()
                && (PointsEqual(a.Points, b.Points) || PointsEqual(a.Points, b.Points.Reverse().ToArray()));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ElementsTouch(IGeomElement a, IGeomElement b)
        {
            // Wrapping each point in a one-element array lets this reuse PointsEqual's tolerance.
            return PointsEqual(new[] { a.EndPoint }, new[] { b.StartPoint });
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetRightBound(List<IGeomElement> figure)
        {
            // Control points count too. Max on a list with no points throws
            // InvalidOperationException.
            return figure.SelectMany(e => e.Points).Max(p => p.X);
        }
        /// <summary>
        /// For example, a height of 20 with a target of 5 gives a factor of 0.25, so (8, −20)
        /// becomes (2, −5).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ScaleToMatchTargetSize(double targetSizeMM, List<IGeomElement> elementsToScale)
        {
            // The figure's height becomes targetSizeMM; x and y scale alike about (0, 0).
            Scale(elementsToScale, targetSizeMM / GetFigureHeight(elementsToScale));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetFigureHeight(List<IGeomElement> a)
        {
            var ys = a.SelectMany(e => e.Points).Select(p => p.Y).ToList();
            // Every stored point is used, Bezier control points included, so before sampling the
            // height can exceed that of the drawn curve.
            return ys.Max() - ys.Min();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> FinalizeExact(List<IGeomElement> geometryToFinalize, double offset, int numPointsPerCBS)
        {
            // Bezier pieces become polylines, so the result holds only straight segments.
            return Finalize(GetLinePoints(geometryToFinalize, numPointsPerCBS), offset);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> FinalizeWithSmoothing(List<IGeomElement> geometryToFinalize, double offset, int numPointsPerCBS)
        {
            // Bezier pieces become splines, joined wherever one runs on from the last.
            return Finalize(GetLinePointsWithSmooth(geometryToFinalize, numPointsPerCBS), offset);
        }
        /// <summary>
        /// Taking the factor from a shared exemplar lets several figures use the same factor, which
        /// keeps their relative sizes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ScaleToMatchTargetSize(double targetSizeMM, List<IGeomElement> exemplar, List<IGeomElement> elementsToScale)
        {
            // The exemplar's height becomes targetSizeMM, and the elements take the same factor.
            Scale(elementsToScale, targetSizeMM / GetFigureHeight(exemplar));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetFigureSize(List<IGeomElement> a)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetLeftBound(List<IGeomElement> figure)
        {
            // This is the smallest x of any point, control points included. Like GetRightBound, it
            // throws on a list with no points.
            return figure.SelectMany(e => e.Points).Min(p => p.X);
        }

        /// <summary>
        /// Flips the elements from y down to y up, moves them up by offset and drops duplicates.
        /// </summary>
        private static List<IGeomElement> Finalize(List<IGeomElement> elements, double offset)
        {
            foreach (var element in elements)
            {
                // Each element is changed in place; the loop alters the elements, not the list.
                element.FlipY();
                element.AddOffset(offset);
            }
            // RemoveDuplicates replaces elements through ref, so the filtered list is returned,
            // not the one passed in. Duplicates are judged after the flip and offset.
            RemoveDuplicates(ref elements);
            return elements;
        }

        /// <summary>
        /// Start point, numPoints - 2 points between, end point.
        /// </summary>
        private static Point[] SamplePoints(CubicBezierSpline cbs, int numPoints)
        {
            // The start and end points are added explicitly around whatever GetSplinePoints
            // returns.
            return new[] { cbs.StartPoint }.Concat(cbs.GetSplinePoints(numPoints)).Append(cbs.EndPoint).ToArray();
        }

        private static CubicBezierSpline QuadraticToCubic(Point p0, Point control, Point p2)
        {
            // Example: p0 (0,0), control (3,3) and p2 (6,0) give inner controls (2,2) and (4,2).
            return new CubicBezierSpline(p0, p0 + (control - p0) * (2.0 / 3), p2 + (control - p2) * (2.0 / 3), p2);
        }

        private static void Scale(List<IGeomElement> elements, double factor)
        {
            foreach (var element in elements)
            {
                // Points are rewritten in the array that Points returns. For example, a factor of
                // 0.5 takes (10, −4) to (5, −2).
                var pts = element.Points;
                for (var i = 0; i < pts.Length; i++)
                    pts[i] = new Point(pts[i].X * factor, pts[i].Y * factor);
                // A spline's StartPoint and EndPoint are set from its scaled first and last points
                // so they agree with them.
                if (element is Spline spline)
                {
                    spline.StartPoint = pts[0];
                    spline.EndPoint = pts[^1];
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void RemoveDuplicates(ref List<IGeomElement> a)
        {
            // Keeps the first of elements that match, and drops elements that have shrunk to a point.
            var kept = new List<IGeomElement>();
            foreach (var element in a)
            {
                // An element is skipped when every one of its points equals its first point.
                if (element.Points.All(p => PointsEqual(new[] { p }, new[] { element.Points[0] })))
                    continue;
                // Each element is checked against all kept ones, so the work grows with the square
                // of the count. The first of any matching set wins.
                if (!kept.Any(k => ElementsMatch(k, element)))
                    kept.Add(element);
            }
            a = kept;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool PointsEqual(Point[] a, Point[] b)
        {
            // Arrays of different lengths never match.
            if (a.Length != b.Length)
                return false;
            for (var i = 0; i < a.Length; i++)
            {
                // Each coordinate may differ by at most 1e-9 in absolute terms, so a difference of
                // 1e-10 still counts as equal.
                if (Math.Abs(a[i].X - b[i].X) > 1e-9 || Math.Abs(a[i].Y - b[i].Y) > 1e-9)
                    return false;
            }
            return true;
        }
    }
}
