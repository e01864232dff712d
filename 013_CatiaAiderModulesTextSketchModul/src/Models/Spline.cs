using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public class Spline : IGeomElement
{
    public Point[] Points { get; set; }
    /// <summary>
    /// StartPoint and EndPoint are independent setters; nothing here keeps them equal to Points'
    /// ends.
    /// </summary>
    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; }

    public Spline()
    {
    }

    public Spline(Point[] pointArray)
    {
    }

    public void FlipY()
    {
    }

    public void AddOffset(double offset)
    {
    }

    public static Spline Merge(Spline s1, Spline s2)
    {
        return null;
    }
}
