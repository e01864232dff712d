namespace CatiaInterop.Shared.Models;

using System;
using System.Numerics;
using OpenCvSharp;


/// <summary>
/// 坐标轴标注信息
/// </summary>
public record AxisDimensionInfo(
    int AxisIndex,
    float StartX,
    float StartY,
    float EndX,
    float EndY,
    string Text
)
{
    private static readonly string[] AxisNames = ["X", "Y", "Z"];

    /// <summary>
    /// A bounding-box axis: its direction, the projected ends and middle (bitmap pixels), its real
    /// length, which also becomes the label's distance, and its name "x", "y" or "z".
    /// </summary>
    public AxisDimensionInfo(Vector3 Axis, PointXY Start, PointXY End, string Text, double WorldLen, PointXY Mid, string XFormatted)
        : this(Array.IndexOf(AxisNames, XFormatted.ToUpperInvariant()), Start.X, Start.Y, End.X, End.Y, Text)
    {
        AxisDirection = Axis;
        this.WorldLen = WorldLen;
        this.Mid = Mid;
        DistanceToPoint = WorldLen;
    }

    /// <summary>
    /// "X", "Y" or "Z"; empty for another index.
    /// </summary>
    public string Axis { get; init; } = AxisIndex is >= 0 and < 3 ? AxisNames[AxisIndex] : "";

    public Vector3 AxisDirection { get; init; }

    public double WorldLen { get; init; }

    public PointXY Mid { get; init; }

    /// <summary>
    /// The ends in image pixels (Z 0 for a flat projection); null when not known.
    /// </summary>
    public Point3i? StartPoint { get; init; } = new Point3i((int)StartX, (int)StartY, 0);

    public Point3i? EndPoint { get; init; } = new Point3i((int)EndX, (int)EndY, 0);

    /// <summary>
    /// The measured length the label shows; null for the distance between the ends.
    /// </summary>
    public double? DistanceToPoint { get; init; }

    /// <summary>
    /// Where the label goes: "left", "bottom", or empty for the default side.
    /// </summary>
    public string Side { get; init; } = "";

    /// <summary>
    /// The extent of the shape along the dimension (same space as StartPoint) and the image
    /// positions its two ends map to; see PerspectiveUtils.MapOrInterpolate.
    /// </summary>
    public Point3i GeometricMin { get; init; }

    public Point3i GeometricMax { get; init; }

    public int IsoStartPoint { get; init; }

    public int IsoEndPoint { get; init; }
}

/// <summary>
/// A point on a bitmap.
/// </summary>
public readonly record struct PointXY(float X, float Y);
