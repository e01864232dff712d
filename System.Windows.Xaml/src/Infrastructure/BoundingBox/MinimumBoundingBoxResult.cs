/*
 * Holds the outcome of a native minimum-box run: a success flag or error text, the box center,
 * size, axes and corners, its volume and the elapsed time. After a failure, Axes and Corners stay
 * null.
 */
using System.Numerics;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

/// <summary>
/// 优化后的最小包围盒计算结果类
/// </summary>
public class MinimumBoundingBoxResult
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }

    public Vector3 Center { get; set; }
    public Vector3 Dimensions { get; set; }
    public Vector3[] Axes { get; set; } = null!;
    public Vector3 HalfExtents { get; set; }
    public double Volume { get; set; }
    public Vector3[] Corners { get; set; } = null!;
    public double ElapsedMs { get; set; }
}
