/*
 * Describes a plane's local frame (origin and three axes), both in the owning part's coordinates
 * and in world (root) coordinates, plus placement data that callers fill in. The SelectedElement
 * constructor reads the first two axes and the origin from a MECMOD plane and derives the third
 * axis as their cross product. Unless told not to, it then maps everything to root space with the
 * selection's matrix. Point, Position and Normal are aliases over the world origin and Z
 * direction, so writing one changes the other.
 */
namespace CatiaInterop.Shared.Models;
using System;
using System.Collections.Generic;
using System.Numerics;
using INFITF;
using MECMOD;

/// <summary>
/// 平面信息，包括原点和三个方向向量
/// </summary>
public class PlanInfo
{
    private Vector3 _originPoint;
    private Vector3 _directionX;
    private Vector3 _directionY;
    private Vector3 _directionZ;
    private Vector3 _originPointInPart;
    private Vector3 _directionInPartX;
    private Vector3 _directionInPartY;
    private Vector3 _directionInPartZ;
    private string? _partNumber;
    /// <summary>
    /// Stays the default all-zero matrix unless the world conversion runs or a caller assigns it.
    /// </summary>
    private Matrix4x4 _matrixToRoot;

    /// <summary>
    /// 世界坐标系下的原点
    /// </summary>
    public Vector3 OringPoint { get => _originPoint; set => _originPoint = value; }

    /// <summary>
    /// 世界坐标系下的X方向
    /// </summary>
    public Vector3 DirectionX { get => _directionX; set => _directionX = value; }

    /// <summary>
    /// 世界坐标系下的Y方向
    /// </summary>
    public Vector3 DirectionY { get => _directionY; set => _directionY = value; }

    /// <summary>
    /// 世界坐标系下的Z方向
    /// </summary>
    public Vector3 DirectionZ { get => _directionZ; set => _directionZ = value; }

    /// <summary>
    /// 零件内局部坐标系下的原点
    /// </summary>
    public Vector3 OringPointInPart { get => _originPointInPart; set => _originPointInPart = value; }

    /// <summary>
    /// 零件内局部坐标系下的X方向
    /// </summary>
    public Vector3 DirectionInPartX { get => _directionInPartX; set => _directionInPartX = value; }

    /// <summary>
    /// 零件内局部坐标系下的Y方向
    /// </summary>
    public Vector3 DirectionInPartY { get => _directionInPartY; set => _directionInPartY = value; }

    /// <summary>
    /// 零件内局部坐标系下的Z方向
    /// </summary>
    public Vector3 DirectionInPartZ { get => _directionInPartZ; set => _directionInPartZ = value; }

    /// <summary>
    /// 生成该平面的零件编号
    /// </summary>
    public string? PartNumber { get => _partNumber; set => _partNumber = value; }

    /// <summary>
    /// 该平面下局部坐标系的转换到零件坐标系的矩阵
    /// </summary>
    public Matrix4x4 MatrixToRoot { get => _matrixToRoot; set => _matrixToRoot = value; }

    /// <summary>
    /// 世界坐标系下的原点（同 OringPoint）
    /// </summary>
    public Vector3 Point { get => OringPoint; set => OringPoint = value; }

    /// <summary>
    /// 世界坐标系下的原点（同 OringPoint）
    /// </summary>
    public Vector3 Position { get => OringPoint; set => OringPoint = value; }

    /// <summary>
    /// 世界坐标系下的法向（同 DirectionZ）
    /// </summary>
    public Vector3 Normal { get => DirectionZ; set => DirectionZ = value; }

    /// <summary>
    /// 放置在平面上的零件沿法向的偏移距离
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    /// 零件是否放在平面的正面（法向一侧）
    /// </summary>
    public bool WorthFrontSide { get; set; }

    /// <summary>
    /// 平面上草图轮廓的角点（世界坐标系）
    /// </summary>
    public List<Vector3> Corners { get; set; } = new();

    /// <summary>
    /// Whether a vector from the origin points up in the plane, along DirectionY; a vector
    /// square to it counts as up.
    /// </summary>
    public bool IsUpward(Vector3 vector) => Vector3.Dot(vector, DirectionY) >= 0;

    /// <summary>
    /// Leaves every vector zero, MatrixToRoot all zero and Corners empty.
    /// </summary>
    public PlanInfo()
    {
    }

    /// <summary>
    /// Sets only the world frame; the part-space fields and MatrixToRoot stay default.
    /// </summary>
    public PlanInfo(Vector3 xDir, Vector3 yDir, Vector3 zDir, Vector3 point)
    {
        DirectionX = xDir;
        DirectionY = yDir;
        DirectionZ = zDir;
        OringPoint = point;
    }

    public PlanInfo(SelectedElement selectedPlan, bool isNeedCoordInWorld = true)
    {
        // A selection whose value is not a plane leaves the object exactly as the parameterless
        // constructor would.
        if (selectedPlan.Value is not MECMOD.Plane plane)
        {
            return;
        }

        // 从平面获取局部坐标系的三个轴线方向在零件局部坐标系下的向量
        var xAxis = new object[3];
        plane.GetFirstAxis(ref xAxis);
        var yAxis = new object[3];
        plane.GetSecondAxis(ref yAxis);
        DirectionInPartX = Array.ConvertAll<object, double>(xAxis, Convert.ToDouble).ToVector3f();
        DirectionInPartY = Array.ConvertAll<object, double>(yAxis, Convert.ToDouble).ToVector3f();
        // Crossing X then Y gives a right-handed normal, for example (1,0,0)×(0,1,0)=(0,0,1). Its
        // length is |X||Y| times the sine of the angle between them, so it is unit length only for
        // unit, perpendicular axes.
        DirectionInPartZ = Vector3.Cross(DirectionInPartX, DirectionInPartY);

        // 从平面获取局部坐标系的原点
        var origin = new object[3];
        plane.GetOrigin(ref origin);
        OringPointInPart = Array.ConvertAll<object, double>(origin, Convert.ToDouble).ToVector3f();

        // With isNeedCoordInWorld false, only the part-space fields are filled; the world fields
        // and MatrixToRoot stay zero.
        if (!isNeedCoordInWorld)
        {
            return;
        }

        // 转换到世界坐标系
        MatrixToRoot = selectedPlan.GetMatrixToRoot();
        // Every world value comes from the same MatrixToRoot: directions go through
        // TransformVectorBy and the origin through TransformPointBy.
        var zWorldVector = DirectionInPartZ.TransformVectorBy(MatrixToRoot);
        var firstPointInWorld = OringPointInPart.TransformPointBy(MatrixToRoot);
        OringPoint = firstPointInWorld;
        DirectionX = DirectionInPartX.TransformVectorBy(MatrixToRoot);
        DirectionY = DirectionInPartY.TransformVectorBy(MatrixToRoot);
        DirectionZ = zWorldVector;
    }
}
