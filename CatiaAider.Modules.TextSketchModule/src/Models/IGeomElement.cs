using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// Draw sketch geometry.
/// </summary>
public interface IGeomElement
{
    /// <summary>
    /// Gets the points on the geometry.
    /// </summary>
    Point[] Points { get; set; }

    /// <summary>
    /// Gets the starting point. (Points [0])
    /// </summary>
    Point StartPoint { get; set; }

    /// <summary>
    /// Gets the end point. (Points [^ 1])
    /// </summary>
    Point EndPoint { get; set; }

    /// <summary>
    /// Invert the Y axis.
    /// </summary>
    void FlipY();

    /// <summary>
    /// Move Points. / Add to the part number display position.
    /// </summary>
    /// <param name = "offset"> Offset for addition </param>
    void AddOffset(double offset);
}
