using System.Numerics;
using System.Windows.Xaml.Models;

namespace System.Windows.Xaml.Services;

public static class GeometryService
{
    /// <summary>
    /// The stretch of a's axis that both cylinders cover: the ends of both axes projected onto a's
    /// axis, lowest first.
    /// </summary>
    public static (Vector3, Vector3) Get3DIntersectLine(CylInfo a, CylInfo b)
    {
        var direction = Vector3.Normalize(a.CenterPt2 - a.CenterPt1);
        var along = new[] { a.CenterPt1, a.CenterPt2, b.CenterPt1, b.CenterPt2 }.Select(p => Vector3.Dot(p - a.CenterPt1, direction)).ToList();
        return (a.CenterPt1 + direction * along.Min(), a.CenterPt1 + direction * along.Max());
    }
}

public static class MathService
{
    /// <summary>
    /// Where the line through a1, a2 meets the line through b1, b2 (the middle of their closest
    /// points when they pass each other). Parallel lines have no such point.
    /// </summary>
    public static Vector3 GetTwoLineIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
    {
        Vector3 u = a2 - a1, v = b2 - b1, w = a1 - b1;
        float uu = Vector3.Dot(u, u), uv = Vector3.Dot(u, v), vv = Vector3.Dot(v, v), uw = Vector3.Dot(u, w), vw = Vector3.Dot(v, w);
        float denominator = uu * vv - uv * uv;
        if (Math.Abs(denominator) < 1e-9f)
            throw new ArgumentException("Received arguments were equals. Cylinders should have different axises");
        float s = (uv * vw - vv * uw) / denominator, t = (uu * vw - uv * uw) / denominator;
        return (a1 + s * u + b1 + t * v) / 2;
    }
}
