/*
 * Holds two kinds of 2D geometry, a polyline and a cubic Bezier segment, each keeping its points
 * in an array that FlipY and AddOffset rewrite in place. FlipY mirrors every Y about 0.5 (y
 * becomes 1 − y), and AddOffset shifts every Y by one amount. The Bezier class evaluates the
 * Bernstein form, either at one parameter or as evenly spaced interior samples.
 */
using System.Diagnostics;
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public class PolyLine : IGeomElement
{
    /// <summary>
    /// Starts empty, and StartPoint and EndPoint index into this array, so reading them before any
    /// points are set throws.
    /// </summary>
    public Point[] Points { get; set; } = Array.Empty<Point>();
    public PolyLine() { }

    public PolyLine(Point[] pointArray)
    {
        // The caller's array is kept, not copied, so later changes to it show here.
        this.Points = pointArray;
    }
    public PolyLine(Point startPoint, Point[] pointArray)
    {
        // The result is the start point followed by every given point, so it is one longer than
        // the input.
        Points = new Point[pointArray.Length + 1];
        Points[0] = startPoint;
        Array.Copy(pointArray, 0, Points, 1, pointArray.Length);
    }
    public PolyLine(Point startPoint, Point endPoint)
    {
        // Allocated first so the StartPoint and EndPoint setters have two slots to write into.
        Points = new Point[2];
        StartPoint = startPoint;
        EndPoint = endPoint;
    }
    public Point StartPoint
    {
        get => Points[0];
        set => Points[0] = value;
    }
    public Point EndPoint
    {
        get => Points[^1];
        set => Points[^1] = value;
    }
    public void FlipY()
    {
        // do flip Y on points
        for (var i = 0; i < Points.Length; i++)
        {
            // Array elements are variables, so the Point struct changes in place.
            Points[i].Y = 1.0 - Points[i].Y;
        }
    }

    public void AddOffset(double offset)
    {
        for (var i = 0; i < Points.Length; i++)
        {
            Points[i].Y += offset;
        }
    }
}

public class CubicBezierSpline : IGeomElement
{
    /// <summary>
    /// The slots are ordered start, first control, second control, end.
    /// </summary>
    private Point[] points = new Point[4];

    public Point StartPoint
    {
        get => points[0];
        set => points[0] = value;
    }
    public Point ControlPointOne
    {
        get => points[1];
        set => points[1] = value;
    }
    public Point ControlPointTwo
    {
        get => points[2];
        set => points[2] = value;
    }
    public Point EndPoint
    {
        get => points[3];
        set => points[3] = value;
    }
    public Point[] Points
    {
        get => points;
        set => points = value;
    }
    public CubicBezierSpline(Point p0, Point p1, Point p2, Point p3)
    {
        points[0] = p0;
        points[1] = p1;
        points[2] = p2;
        points[3] = p3;
    }

    public CubicBezierSpline(double x0, double y0, double x1, double y1, double x2, double y2)
    {
        points[0] = new Point(x0, y0);
        points[1] = new Point(x1, y1);
        points[2] = new Point(x2, y2);
    }

    public CubicBezierSpline(Point p0, Point p1, Point p2)
    {
        points[0] = p0;
        points[1] = p1;
        points[2] = p2;
    }

    public Point GetPointOnBezierSpline(double t)
    {
        // At t = 0 this returns the start point, and at t = 1 the end point; at t = 0.5 the four
        // points are weighted 1/8, 3/8, 3/8 and 1/8.
        var u = 1 - t;
        var x = points[0].X * u * u * u +
                3 * points[1].X * u * u * t +
                3 * points[2].X * u * t * t +
                points[3].X * t * t * t;

        var y = points[0].Y * u * u * u +
                3 * points[1].Y * u * u * t +
                3 * points[2].Y * u * t * t +
                points[3].Y * t * t * t;

        return new Point(x, y);
    }


    public Point[] GetSplinePoints(int numOfPoints)
    {
        // Only interior points are returned: asking for 5 gives 3 points at t = 0.25, 0.5 and
        // 0.75, and asking for 2 or fewer gives an empty array.
        numOfPoints -= 2; // exclude start and end point
        // This local hides the field, which is why the control points below are read through
        // this.points.
        var points = new Point[Math.Max(numOfPoints, 0)];

        for (var i = 1; i <= numOfPoints; i++)
        {
            var t = (double)i / (numOfPoints + 1);

            var x = this.points[0].X * Math.Pow(1 - t, 3) +
                    3 * this.points[1].X * t * Math.Pow(1 - t, 2) +
                    3 * this.points[2].X * (1 - t) * t * t +
                    this.points[3].X * Math.Pow(t, 3);

            var y = this.points[0].Y * Math.Pow(1 - t, 3) +
                    3 * this.points[1].Y * t * Math.Pow(1 - t, 2) +
                    3 * this.points[2].Y * (1 - t) * t * t +
                    this.points[3].Y * Math.Pow(t, 3);

            points[i - 1] = new Point(x, y);
        }
        return points;
    }

    public void FlipY()
    {
        for (var i = 0; i < this.points.Length; i++)
        {
            // Point is a struct, so it is copied out, changed and stored back.
            var p = points[i];
            p.Y = 1.0 - p.Y;
            points[i] = p;
        }
    }

    public void AddOffset(double offset)
    {
        Debug.Assert(StartPoint.Y == 0.0 && EndPoint.Y == 0.0);
        // Every point is shifted, StartPoint included. The assert runs only in debug builds.
        for (var i = 0; i < this.points.Length; i++)
        {
            var p = points[i];
            p.Y += offset;
            points[i] = p;
        }
    }
}
