namespace CatiaInterop.Shared.Helpers
{
    using System;
    using OpenCvSharp;

    /// <summary>
    /// Places dimension lines of a perspective capture on the image.
    /// </summary>
    public static class PerspectiveUtils
    {
        /// <summary>
        /// Maps a point to a position on the image line from isoStart to isoEnd: its place between
        /// geomMin and geomMax (projected on that segment, 0 to 1) gives the same place between the
        /// two ends; a degenerate segment maps every point to isoStart. A margin keeps the result
        /// that far inside the ends, counted from the start for the left or top edge of the
        /// perspective and from the end otherwise.
        /// </summary>
        public static int MapOrInterpolate(int x, int y, int z, Point3i geomMin, Point3i geomMax, int isoStart, int isoEnd,
            int margin = 0, bool isLeftPerspectiveEdge = false, bool isTopPerspectiveEdge = false)
        {
            var span = new Point3d(geomMax.X - geomMin.X, geomMax.Y - geomMin.Y, geomMax.Z - geomMin.Z);
            var lengthSquared = span.X * span.X + span.Y * span.Y + span.Z * span.Z;
            var t = lengthSquared < 1e-9
                ? 0
                : Math.Clamp(((x - geomMin.X) * span.X + (y - geomMin.Y) * span.Y + (z - geomMin.Z) * span.Z) / lengthSquared, 0, 1);
            var position = (int)Math.Round(isoStart + t * (isoEnd - isoStart));
            if (margin <= 0) return position;

            var direction = Math.Sign(isoEnd - isoStart);
            return isLeftPerspectiveEdge || isTopPerspectiveEdge
                ? (direction >= 0 ? Math.Max(position, isoStart + margin) : Math.Min(position, isoStart - margin))
                : (direction >= 0 ? Math.Min(position, isoEnd - margin) : Math.Max(position, isoEnd + margin));
        }
    }
}
