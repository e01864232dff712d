/*
 * Holds a curve as an array of WPF points with start and end copies that FlipY and AddOffset shift
 * in step with the array, and Merge joins two splines at a shared point.
 */
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public class Spline : IGeomElement
{
    public Point[] Points { get; set; }
    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; }

    public Spline()
    {
    }

    /// <summary>
    /// An empty array throws on the first index, so at least one point is needed.
    /// </summary>
    public Spline(Point[] pointArray)
    {
        // Keeps the caller's array, like PolyLine.
        Points = pointArray;
        StartPoint = pointArray[0];
        EndPoint = pointArray[^1];
    }

    public void FlipY()
    {
        // Point is a struct, so writing through the array index changes the stored element; Y 0.2
        // becomes 0.8.
        for (var i = 0; i < Points.Length; i++)
            Points[i].Y = 1.0 - Points[i].Y;
        StartPoint = new Point(StartPoint.X, 1.0 - StartPoint.Y);
        EndPoint = new Point(EndPoint.X, 1.0 - EndPoint.Y);
    }

    public void AddOffset(double offset)
    {
        for (var i = 0; i < Points.Length; i++)
            Points[i].Y += offset;
        StartPoint = new Point(StartPoint.X, StartPoint.Y + offset);
        EndPoint = new Point(EndPoint.X, EndPoint.Y + offset);
    }

    /// <summary>
    /// s1 followed by s2, whose first point is s1's last one and is not repeated.
    /// </summary>
    public static Spline Merge(Spline s1, Spline s2)
    {
        // With 4 and 3 points the result holds 6, since s2's first point is skipped.
        var points = new Point[s1.Points.Length + s2.Points.Length - 1];
        Array.Copy(s1.Points, points, s1.Points.Length);
        Array.Copy(s2.Points, 1, points, s1.Points.Length, s2.Points.Length - 1);
        return new Spline(points);
    }
}
