/*
 * Turns a list of points into a polyline path with running arc lengths, then samples positions
 * along it by fraction of total length. Create copies the points, closing the loop by repeating
 * the first point, and records the length up to each vertex. Resample spreads its samples over a
 * span of fractions and places each one by linear interpolation within the segment that holds its
 * distance. Each sample carries its segment's heading in degrees.
 */
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public struct CurvePointSample
{
    public double X { readonly get; set; }
    public double Y { readonly get; set; }
    public double AngleDeg { readonly get; set; }
}

public sealed class CurvePath2D
{
    private readonly List<Point> _points = new();
    /// <summary>
    /// Entry i is the length from the first point to _points[i], so both lists have equal counts
    /// and the last entry equals _length.
    /// </summary>
    private readonly List<double> _cumulativeLengths = new();
    private double _length;
    private bool _isClosed;

    public List<Point> DensePoints => _points;
    public List<double> CumulativeLengths => _cumulativeLengths;
    public double Length
    {
        get => _length;
        private set => _length = value;
    }
    public bool IsClosed
    {
        get => _isClosed;
        set => _isClosed = value;
    }

    public static CurvePath2D Create(IReadOnlyList<Point> points, bool isClosed)
    {
        var path = new CurvePath2D();

        // With fewer than two points the path stays empty with zero length, and Resample then
        // returns no samples.
        if (points.Count < 2)
            return path;

        // For closed paths, duplicate the first point at the end
        if (isClosed)
        {
            path._points.AddRange(points);
            // Repeating the start point adds the closing segment, so its length counts toward the
            // total.
            path._points.Add(points[0]);
        }
        else
        {
            path._points.AddRange(points);
        }

        path._cumulativeLengths.Add(0);

        // Compute cumulative lengths
        for (var i = 1; i < path._points.Count; i++)
        {
            var dx = path._points[i].X - path._points[i - 1].X;
            var dy = path._points[i].Y - path._points[i - 1].Y;
            path._length += Math.Sqrt(dx * dx + dy * dy);
            path._cumulativeLengths.Add(path._length);
        }

        path._isClosed = isClosed;
        return path;
    }

    public List<CurvePointSample> Resample(int count, double startRatio, double spanRatio, bool reverse)
    {
        var samples = new List<CurvePointSample>();

        if (_points.Count < 2 || count <= 0)
            return samples;

        // The first and last samples end up spanRatio apart: count 5 with span 1 gives steps of
        // 0.25, and a single sample has a step of 0.
        var normalizedSpanRatio = count == 1
            ? 0
            : spanRatio / (count - 1);

        // Negate span ratio for reverse traversal
        if (reverse)
            normalizedSpanRatio = -normalizedSpanRatio;

        for (var i = 0; i < count; i++)
        {
            // Calculate ratio for this sample with wrap-around (modulo 1.0)
            var ratio = startRatio + normalizedSpanRatio * i;

            // Wrap ratio to [0, 1) range; an open path keeps 1.0 so the last sample can reach its end
            if (_isClosed || ratio < 0 || ratio > 1)
                ratio = ratio - Math.Floor(ratio);

            var targetDistance = ratio * _length;
            var sample = SampleAtDistance(_points, _cumulativeLengths, targetDistance);
            samples.Add(sample);
        }

        return samples;
    }

    private static CurvePointSample SampleAtDistance(List<Point> points, List<double> lengths, double distance)
    {
        // Find upper bound: first element where lengths[i] > distance
        var nextIndex = UpperBound(lengths, distance);
        // When no length exceeds the distance, UpperBound returns the last index, so a distance
        // equal to the full length uses the final segment with t = 1.
        var prevIndex = Math.Max(0, nextIndex - 1);

        var prev = points[prevIndex];
        var next = nextIndex < points.Count ? points[nextIndex] : points[^1];

        var dx = next.X - prev.X;
        var dy = next.Y - prev.Y;
        var segmentLength = lengths[Math.Min(nextIndex, lengths.Count - 1)] - lengths[prevIndex];
        // A zero-length segment from repeated points gives t = 0 instead of a division by zero.
        var t = segmentLength > 0 ? (distance - lengths[prevIndex]) / segmentLength : 0;
        t = Math.Clamp(t, 0, 1);

        var x = prev.X + dx * t;
        var y = prev.Y + dy * t;
        // The heading is the same along the whole segment; for a zero-length segment Atan2(0, 0)
        // gives 0.
        var normAngle = Math.Atan2(dy, dx) * 180.0 / Math.PI;

        return new CurvePointSample
        {
            X = x,
            Y = y,
            AngleDeg = normAngle
        };
    }

    private static int UpperBound(List<double> lengths, double target)
    {
        // This is a linear scan, so each sample costs time in proportion to the vertex count.
        var index = lengths.FindIndex(x => x > target);
        return index < 0
            ? lengths.Count - 1
            : index;
    }
}
