using System;
using System.Numerics;

namespace CatiaAider.Modules.PrdOpModule.Services
{
    /// <summary>
    /// 45度切开的几何: three picked edges of a profile give a cut line at 45 degrees across one face.
    /// Edge 1 runs along the profile and ends at the corner, edge 2 is the parallel edge on the far side
    /// of the face, edge 3 is the end edge from the corner across to edge 2 (the face width w). The cut
    /// runs from the corner to edge 2 at w along the profile; the reverse cut runs from the end of edge 3
    /// on edge 2 back to edge 1 at w.
    /// </summary>
    public static class FortyFiveDegreeCut
    {
        /// <summary>Distance tolerance in mm; directions count as parallel or perpendicular within 1e-3.</summary>
        private const float Tolerance = 1e-3f;

        public static FortyFiveDegreeCutError Solve(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2,
            Vector3 start3, Vector3 end3, bool reverse, out Vector3 cutStart, out Vector3 cutEnd, out Vector3 faceNormal)
        {
            cutStart = cutEnd = faceNormal = default;
            if (Vector3.Distance(start1, end1) < Tolerance) return FortyFiveDegreeCutError.FirstEdgeDegenerate;
            if (Vector3.Distance(start2, end2) < Tolerance) return FortyFiveDegreeCutError.SecondEdgeDegenerate;
            if (Vector3.Distance(start3, end3) < Tolerance) return FortyFiveDegreeCutError.ThirdEdgeDegenerate;
            var along1 = Vector3.Normalize(end1 - start1);
            var along2 = Vector3.Normalize(end2 - start2);
            if (Vector3.Cross(along1, along2).Length() > Tolerance) return FortyFiveDegreeCutError.SecondEdgeNotParallel;
            if (Math.Abs(Vector3.Dot(along1, Vector3.Normalize(end3 - start3))) > Tolerance) return FortyFiveDegreeCutError.ThirdEdgeNotPerpendicular;

            // The corner is the end of edge 1 that edge 3 touches; the profile runs from it to edge 1's other end.
            Vector3 corner, other1, across;
            if (Vector3.Distance(end1, start3) < Tolerance) (corner, other1, across) = (end1, start1, end3);
            else if (Vector3.Distance(end1, end3) < Tolerance) (corner, other1, across) = (end1, start1, start3);
            else if (Vector3.Distance(start1, start3) < Tolerance) (corner, other1, across) = (start1, end1, end3);
            else if (Vector3.Distance(start1, end3) < Tolerance) (corner, other1, across) = (start1, end1, start3);
            else return FortyFiveDegreeCutError.EdgesDoNotMeet;

            // Edge 3 must end on edge 2's line.
            var offset = across - start2;
            if ((offset - Vector3.Dot(offset, along2) * along2).Length() > Tolerance) return FortyFiveDegreeCutError.ProjectedEdgesDoNotMatch;

            var inward = Vector3.Normalize(other1 - corner);
            float width = Vector3.Distance(corner, across);
            // How far edge 2 reaches into the profile from the end face.
            float reach2 = Math.Max(Vector3.Dot(start2 - across, inward), Vector3.Dot(end2 - across, inward));
            if (reach2 <= Tolerance) return FortyFiveDegreeCutError.DirectionNotResolvable;
            float reach = reverse ? Vector3.Distance(corner, other1) : reach2;
            if (reach < width - Tolerance) return FortyFiveDegreeCutError.InvalidCutLine;

            (cutStart, cutEnd) = reverse ? (across, corner + width * inward) : (corner, across + width * inward);
            faceNormal = Vector3.Normalize(Vector3.Cross(inward, across - corner));
            return FortyFiveDegreeCutError.None;
        }
    }
}
