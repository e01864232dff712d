namespace CatiaInterop.Shared.Service;

using System;
using System.Numerics;

/// <summary>
/// Vector helpers for placing parts by holes and planes.
/// </summary>
public static class Vector
{
    /// <summary>
    /// The unit vector; the zero vector stays zero.
    /// </summary>
    public static Vector3 Normalize(Vector3 vector) => vector == Vector3.Zero ? Vector3.Zero : Vector3.Normalize(vector);

    /// <summary>
    /// The projection of vector onto the direction of onto; zero when onto is zero.
    /// </summary>
    public static Vector3 ProjectionVector(Vector3 vector, Vector3 onto)
    {
        var lengthSquared = onto.LengthSquared();
        return lengthSquared == 0 ? Vector3.Zero : Vector3.Dot(vector, onto) / lengthSquared * onto;
    }

    /// <summary>
    /// Whether other is vector scaled by a positive factor (same direction, within 1e-4).
    /// </summary>
    public static bool IsVectorScale(Vector3 vector, Vector3 other) =>
        vector != Vector3.Zero && other != Vector3.Zero && Vector3.Dot(Normalize(vector), Normalize(other)) > 1 - 1e-4;
}
