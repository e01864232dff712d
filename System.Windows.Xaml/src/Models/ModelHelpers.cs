using System.Diagnostics;
using System.Numerics;
using CatiaInterop.Shared;

namespace CATIAHelper
{
    /// <summary>Comparisons of points, directions and lengths within a tolerance.</summary>
    public static class GeometryCompare
    {
        public const double Tolerance = 0.001;

        public static bool IsAlmostSame(this double a, double b, double tolerance = Tolerance) => Math.Abs(a - b) <= tolerance;

        public static bool IsAlmostSame(this Vector3 a, Vector3 b, double tolerance = Tolerance) => Vector3.Distance(a, b) <= tolerance;

        public static bool IsAlmostSame(this Vector3 a, MECMOD.Point point, double tolerance = Tolerance)
        {
            var coordinates = new double[3];
            point.GetCoordinates(coordinates);
            return a.IsAlmostSame(coordinates.ToVector3f(), tolerance);
        }

        /// <summary>Whether point lies on the segment from p to end, within the tolerance.</summary>
        public static bool IsInLine_s(this Vector3 p, Vector3 point, double tolerance, Vector3 end)
        {
            var segment = end - p;
            float t = segment == Vector3.Zero ? 0 : Math.Clamp(Vector3.Dot(point - p, segment) / segment.LengthSquared(), 0, 1);
            return Vector3.Distance(point, p + t * segment) <= tolerance;
        }

        /// <summary>Whether point lies on the line through p and end, beyond either of them too (a hole continuing another).</summary>
        public static bool IsInLine_s(this Vector3 p, Vector3 point, Vector3 end) => (point - p).Distance2Line(end - p) <= Tolerance;

        /// <summary>The segment shrunk to p: point within the tolerance of p.</summary>
        public static bool IsInLine_s(this Vector3 p, Vector3 point, double tolerance) => p.IsInLine_s(point, tolerance, p);

        public static Vector3 Normalized_s(this Vector3 v) => CatiaInterop.Shared.Service.Vector.Normalize(v);

        public static double Distance2point(this Vector3 a, Vector3 b) => Vector3.Distance(a, b);

        /// <summary>Length of the part of v across the direction.</summary>
        public static double Distance2Line(this Vector3 v, Vector3 direction) => Vector3.Cross(v, direction.Normalized_s()).Length();
    }

    /// <summary>Indexes of the fields in a hole feature's name ("field=value,field=value;…").</summary>
    public enum Hole_Type_Name
    {
        semi_diameter,
        limit_depth
    }
}

namespace DataFormatFunHubLib
{
    public static class TraceExtensions
    {
        /// <summary>Writes the text to the trace listeners and hands it back.</summary>
        public static string TraceInformation(this string text)
        {
            Trace.TraceInformation(text);
            return text;
        }

        extension(object parameter)
        {
            /// <summary>The value of a string parameter, or "" when it is none.</summary>
            public string StringValueSilently => (parameter as KnowledgewareTypeLib.StrParam)?.Value ?? "";
        }
    }
}
