namespace CatiaInterop.Shared.Base;

using System;
using System.Numerics;
using MECMOD;
using Vector = CatiaInterop.Shared.Service.Vector;

/// <summary>A 3×3 matrix of three row vectors; a row vector v is carried by v × M.</summary>
public readonly struct Matrix3x3
{
    public Matrix3x3(float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
        : this(new Vector3(m11, m12, m13), new Vector3(m21, m22, m23), new Vector3(m31, m32, m33)) { }

    public Matrix3x3(Vector3 row1, Vector3 row2, Vector3 row3) => (Row1, Row2, Row3) = (row1, row2, row3);

    public Vector3 Row1 { get; }
    public Vector3 Row2 { get; }
    public Vector3 Row3 { get; }

    /// <summary>The matrix with each row made unit length (a zero row stays zero).</summary>
    public Matrix3x3 Determined() => new(Vector.Normalize(Row1), Vector.Normalize(Row2), Vector.Normalize(Row3));

    public Matrix3x3 Transposed() => new(
        new Vector3(Row1.X, Row2.X, Row3.X), new Vector3(Row1.Y, Row2.Y, Row3.Y), new Vector3(Row1.Z, Row2.Z, Row3.Z));
}

/// <summary>The world axes and vector helpers for sketch frames.</summary>
public static class AdvancedMath
{
    public static Vector3 XDirection => Vector3.UnitX;
    public static Vector3 YDirection => Vector3.UnitY;
    public static Vector3 ZDirection => Vector3.UnitZ;

    /// <summary>The origin of a sketch's absolute axis (the sketch's axis data).</summary>
    public static Vector3 ExtractPositionVector(Axis2D axis)
    {
        var data = new object[9];
        ((Sketch)axis.Parent).GetAbsoluteAxisData(data);
        return Helpers.CATIAObjectEx.VectorFromObject(data);
    }

    /// <summary>v × M, or v × Mᵀ when transposed.</summary>
    public static Vector3 ApplyRotation(this Vector3 v, Matrix3x3 m, bool transposed = false)
    {
        if (transposed) m = m.Transposed();
        return v.X * m.Row1 + v.Y * m.Row2 + v.Z * m.Row3;
    }

    /// <summary>The point length away from this one along the direction.</summary>
    public static Vector3 GetVector(this Vector3 from, double length, Vector3 direction) =>
        from + Vector.Normalize(direction) * (float)length;

    /// <summary>This direction at the given length.</summary>
    public static Vector3 GetVector(this Vector3 direction, double length) => Vector.Normalize(direction) * (float)length;

    /// <summary>
    /// The frame at origin whose X runs from center toward target and whose Y is yDirection made square to X
    /// (xDirection when target and center coincide).
    /// </summary>
    public static Matrix4x4 NewWorld(this Matrix4x4 matrix, Vector3 origin, Vector3 target, Vector3 center,
        Vector3 xDirection, Vector3 yDirection)
    {
        var x = Vector.Normalize(target == center ? xDirection : target - center);
        var y = Vector.Normalize(yDirection - Vector3.Dot(yDirection, x) * x);
        var z = Vector3.Cross(x, y);
        return new Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, origin.X, origin.Y, origin.Z, 1);
    }

    /// <summary>Places the sketch on the frame: its origin, then the H (X row) and V (Y row) directions.</summary>
    public static void SetAbsoluteAxisData(this Sketch sketch, Matrix4x4 m) =>
        sketch.SetAbsoluteAxisData([(double)m.M41, m.M42, m.M43, m.M11, m.M12, m.M13, m.M21, m.M22, m.M23]);
}

/// <summary>Placement of constraint dimensions.</summary>
public static class CatiaDebugPro
{
    /// <summary>Shows the constraint's dimension on the opposite side when flip is set (the view only orients it).</summary>
    public static void ConstraintFlip(Constraint constraint, Matrix3x3 view, bool flip)
    {
        if (flip) constraint.Orientation = CatConstraintOrientation.catCstOrientOpposite;
    }
}
