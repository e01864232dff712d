using System;
using System.Numerics;
using CatiaInterop.Shared.Models;
using HybridShapeTypeLib;
using INFITF;
using MECMOD;
using PARTITF;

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
            Vector3 start3, Vector3 end3, bool reverse, out Vector3 cutStart, out Vector3 cutEnd, out Vector3 keepSide)
        {
            cutStart = cutEnd = keepSide = default;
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
            // The cut plane holds the cut line and the face normal; keepSide is its normal toward the profile.
            var faceNormal = Vector3.Cross(inward, across - corner);
            keepSide = Vector3.Normalize(Vector3.Cross(cutEnd - cutStart, faceNormal));
            if (Vector3.Dot(keepSide, inward) < 0) keepSide = -keepSide;
            return FortyFiveDegreeCutError.None;
        }

        /// <summary>
        /// Splits the part's main body with the cut plane, keeping the profile side. The plane's three
        /// points go into a new geometrical set, so the cut stays editable in the part.
        /// </summary>
        public static FortyFiveDegreeCutError Cut(Part part, PartEdgeModel first, PartEdgeModel second, PartEdgeModel third, bool reverse)
        {
            var error = Solve(first.StartPoint, first.EndPoint, second.StartPoint, second.EndPoint, third.StartPoint, third.EndPoint,
                reverse, out var cutStart, out var cutEnd, out var keepSide);
            if (error != FortyFiveDegreeCutError.None) return error;

            var factory = (HybridShapeFactory)part.HybridShapeFactory;
            var set = part.HybridBodies.Add();
            // The third point lies in the plane beside the cut line, so the plane's normal (p1p2 x p1p3) is keepSide.
            var beside = cutStart + Vector3.Normalize(Vector3.Cross(keepSide, cutEnd - cutStart)) * Vector3.Distance(cutStart, cutEnd);
            var references = new Reference[3];
            var corners = new[] { cutStart, cutEnd, beside };
            for (int i = 0; i < 3; i++)
            {
                var point = factory.AddNewPointCoord(corners[i].X, corners[i].Y, corners[i].Z);
                set.AppendHybridShape(point);
                references[i] = part.CreateReferenceFromObject(point);
            }
            var plane = factory.AddNewPlane3Points(references[0], references[1], references[2]);
            set.AppendHybridShape(plane);
            part.InWorkObject = part.MainBody;
            ((ShapeFactory)part.ShapeFactory).AddNewSplit(part.CreateReferenceFromObject(plane), CatSplitSide.catPositiveSide);
            part.Update();
            return FortyFiveDegreeCutError.None;
        }
    }
}
