using System.Linq;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// Builds the board's grid frame from the picked edges and support plane.
    /// </summary>
    public static class BaseGridGeometry
    {
        /// <summary>
        /// Lengths (mm) and cosines below this count as zero.
        /// </summary>
        public const double DistanceTolerance = 1e-3;

        /// <summary>
        /// The plane must be normal to a world axis and the edges must lie in it, meet at a shared
        /// end and run along its two axes: the first edge gives U, the second V. Grid lines lie on
        /// the multiples of Layout.Step strictly inside the board; their label requests go to
        /// settings.VerticalAxis (lines across U) and HorizontalAxis (lines across V).
        /// </summary>
        public static BaseGridFrame BuildFrame(BaseGridSelection selection, BaseGridSettings settings)
        {
            var normal = selection.SupportPlane.Normal.Normalize();
            var (kind, axes) = Math.Abs(Math.Abs(normal.Z) - 1) < DistanceTolerance ? (BaseGridPlaneKind.XY, new[] { BaseGridWorldAxis.X, BaseGridWorldAxis.Y })
                : Math.Abs(Math.Abs(normal.X) - 1) < DistanceTolerance ? (BaseGridPlaneKind.YZ, new[] { BaseGridWorldAxis.Y, BaseGridWorldAxis.Z })
                : Math.Abs(Math.Abs(normal.Y) - 1) < DistanceTolerance ? (BaseGridPlaneKind.ZX, new[] { BaseGridWorldAxis.Z, BaseGridWorldAxis.X })
                : throw new BaseGridPlanningException(BaseGridErrorCode.UnsupportedPlane, selection.SupportPlane.ToString());

            var first = selection.FirstEdge;
            var second = selection.SecondEdge;
            foreach (var point in new[] { first.Start, first.End, second.Start, second.End })
            {
                if (Math.Abs(GridVector3.Dot(point - selection.SupportPlane.Point, normal)) > DistanceTolerance)
                    throw new BaseGridPlanningException(BaseGridErrorCode.EdgeNotOnPlane, point.ToString());
            }
            if (Math.Abs(GridVector3.Dot(first.Direction, second.Direction)) > DistanceTolerance)
                throw new BaseGridPlanningException(BaseGridErrorCode.NonPerpendicularEdges);
            var uAxis = AxisOf(first.Direction, axes) ?? throw new BaseGridPlanningException(BaseGridErrorCode.FirstEdgeAxisMismatch, first.ToString());
            var vAxis = AxisOf(second.Direction, axes) ?? throw new BaseGridPlanningException(BaseGridErrorCode.SecondEdgeAxisMismatch, second.ToString());

            // The corner is the end the two edges share.
            var corner = new[] { first.Start, first.End }
                .SelectMany(a => new[] { second.Start, second.End }, (a, b) => (a, b))
                .Where(p => (p.a - p.b).Length <= DistanceTolerance)
                .Select(p => (GridPoint3?)p.a)
                .FirstOrDefault() ?? throw new BaseGridPlanningException(BaseGridErrorCode.IntersectionInsideEdge);
            var uEnd = (first.Start - corner).Length > DistanceTolerance ? first.Start : first.End;
            var vEnd = (second.Start - corner).Length > DistanceTolerance ? second.Start : second.End;

            var bounds = new GridRect(
                Math.Min(corner.Coordinate(uAxis), uEnd.Coordinate(uAxis)), Math.Min(corner.Coordinate(vAxis), vEnd.Coordinate(vAxis)),
                Math.Max(corner.Coordinate(uAxis), uEnd.Coordinate(uAxis)), Math.Max(corner.Coordinate(vAxis), vEnd.Coordinate(vAxis)));

            var lines = new List<BaseGridLine>();
            settings.VerticalAxis.Labels.Clear();
            settings.HorizontalAxis.Labels.Clear();
            AddLines(lines, settings, BaseGridLineAxis.U, uAxis, bounds.MinU, bounds.MaxU, bounds);
            AddLines(lines, settings, BaseGridLineAxis.V, vAxis, bounds.MinV, bounds.MaxV, bounds);
            if (lines.Count == 0)
                throw new BaseGridPlanningException(BaseGridErrorCode.NoGridCoordinates, bounds.ToString());

            return new BaseGridFrame(kind, uAxis, vAxis, (uEnd - corner).Normalize(), (vEnd - corner).Normalize(), corner, bounds,
                first.Length, second.Length, lines);
        }

        private static BaseGridWorldAxis? AxisOf(GridVector3 direction, BaseGridWorldAxis[] axes) =>
            axes.Where(a => Math.Abs(Math.Abs(direction.Coordinate(a)) - 1) < DistanceTolerance).Select(a => (BaseGridWorldAxis?)a).FirstOrDefault();

        private static void AddLines(List<BaseGridLine> lines, BaseGridSettings settings, BaseGridLineAxis axis, BaseGridWorldAxis worldAxis,
            double min, double max, GridRect bounds)
        {
            var step = settings.Layout.Step;
            var half = settings.LineWidth / 2;
            for (var c = Math.Floor(min / step + 1) * step; c < max - DistanceTolerance; c += step)
            {
                if (c <= min + DistanceTolerance)
                    continue;
                var coordinate = (long)Math.Round(c);
                var text = BaseGridLabelFormatter.Format(worldAxis, coordinate, settings.CodePosition);
                var rectangle = axis == BaseGridLineAxis.U
                    ? new GridRect(c - half, bounds.MinV, c + half, bounds.MaxV)
                    : new GridRect(bounds.MinU, c - half, bounds.MaxU, c + half);
                var line = new BaseGridLine(lines.Count + 1, axis, coordinate, rectangle, text);
                lines.Add(line);
                (axis == BaseGridLineAxis.U ? settings.VerticalAxis : settings.HorizontalAxis).Labels
                    .Add(new BaseGridLabelRequest(line.Id, axis, coordinate, text));
            }
        }
    }

    /// <summary>
    /// Places one label per grid line beside its line, at one end, inside the board and clear of
    /// every line and label placed before it.
    /// </summary>
    public static class BaseGridLabelPlanner
    {
        /// <summary>
        /// Each label first goes where the settings put it (side, end, the end's and the line's
        /// offsets); in Auto layout it may move to the other side, the other end, or both. The
        /// first label with no free place stops the plan with a failure.
        /// </summary>
        public static BaseGridLayoutResult Plan(BaseGridFrame frame, BaseGridSettings settings, IReadOnlyList<BaseGridTextMeasurement> measurements)
        {
            var placed = new List<BaseGridLabelLayout>();
            var chosen = new List<BaseGridLabelCandidate>();
            foreach (var line in frame.Lines)
            {
                var m = measurements.FirstOrDefault(x => x.Id == line.Id)
                    ?? throw new BaseGridPlanningException(BaseGridErrorCode.MissingGlyph, line.LabelText);
                var isU = line.Axis == BaseGridLineAxis.U;
                var side = isU ? settings.USide : settings.VSide;
                var end = isU ? settings.UEndpoint : settings.VEndpoint;
                var otherSide = side == BaseGridLineSide.Negative ? BaseGridLineSide.Positive : BaseGridLineSide.Negative;
                var otherEnd = end == BaseGridEndpoint.Minimum ? BaseGridEndpoint.Maximum : BaseGridEndpoint.Minimum;
                var options = settings.Layout.Type == BaseGridLayoutType.FixedStep
                    ? new[] { (side, end) }
                    : new[] { (side, end), (otherSide, end), (side, otherEnd), (otherSide, otherEnd) };

                var preferred = Bounds(frame, line, m, settings, side, end);
                var tried = new List<BaseGridLabelCandidate>();
                foreach (var (s, e) in options)
                {
                    var bounds = Bounds(frame, line, m, settings, s, e);
                    var layout = new BaseGridLabelLayout(line.Id, line.LabelText, bounds, s, e, m.SourceMinU, m.SourceMinV) { PreferredBounds = preferred };
                    var candidate = new BaseGridLabelCandidate(layout, !frame.Bounds.Contains(bounds),
                        frame.Lines.Where(l => l.Rectangle.Intersects(bounds)).Select(l => l.Id).ToList(),
                        placed.Where(l => l.Bounds.Intersects(bounds)).Select(l => l.Id).ToList());
                    tried.Add(candidate);
                    if (candidate.IsValid)
                    {
                        placed.Add(layout);
                        chosen.Add(candidate);
                        break;
                    }
                }
                if (placed.Count == 0 || placed[^1].Id != line.Id)
                {
                    return new BaseGridLayoutResult(frame, placed, new BaseGridLabelFailure(line.Id, line.LabelText, tried))
                    {
                        Candidates = chosen.Concat(tried).ToList()
                    };
                }
            }
            return new BaseGridLayoutResult(frame, placed, BaseGridLabelFailure.None) { Candidates = chosen };
        }

        /// <summary>
        /// A line across U is upright: the label stands left (Negative) or right of it, at its
        /// bottom (Minimum) or top end; a line across V is level: the label stands below or above
        /// it, at its left or right end.
        /// </summary>
        private static GridRect Bounds(BaseGridFrame frame, BaseGridLine line, BaseGridTextMeasurement m, BaseGridSettings settings,
            BaseGridLineSide side, BaseGridEndpoint end)
        {
            var b = frame.Bounds;
            var half = settings.LineWidth / 2;
            if (line.Axis == BaseGridLineAxis.U)
            {
                var minU = side == BaseGridLineSide.Positive ? line.Coordinate + half + settings.ULineOffset : line.Coordinate - half - settings.ULineOffset - m.Width;
                var minV = end == BaseGridEndpoint.Minimum ? b.MinV + settings.UEndpointOffset : b.MaxV - settings.UEndpointOffset - m.Height;
                return new GridRect(minU, minV, minU + m.Width, minV + m.Height);
            }
            var v = side == BaseGridLineSide.Positive ? line.Coordinate + half + settings.VLineOffset : line.Coordinate - half - settings.VLineOffset - m.Height;
            var u = end == BaseGridEndpoint.Minimum ? b.MinU + settings.VEndpointOffset : b.MaxU - settings.VEndpointOffset - m.Width;
            return new GridRect(u, v, u + m.Width, v + m.Height);
        }
    }
}
