/*
 * Holds an oriented box for drawing: center, axis directions, corners, edge index pairs, origin
 * corner and view directions. Only Dimensions can still be set after initialization.
 */
using System.Collections.Generic;
using System.Numerics;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

/// <summary>
/// OBB（定向包围盒）渲染返回结构
/// </summary>
public class ObbGeometry
{
    public int OriginCorner { get; init; }
    public Vector3[] AxisDirections { get; init; } = null!;
    public Vector3 Center { get; init; }

    /// <summary>
    /// 长宽高
    /// </summary>
    public Vector3 Dimensions { get; set; }
    public Vector3[] Corners { get; init; } = null!;
    public List<(int From, int To)> Edges { get; init; } = null!;

    public Vector3 SightDir { get; init; }
    public Vector3 UpDir { get; init; }
}
