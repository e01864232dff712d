/*
 * Builds a working frame on a selected support face from one or two selected edges, and keeps the
 * CATIA references needed to drive a pattern along those edges. The constructor fills the
 * selection-derived state first and derives the frame last, because the frame is computed from the
 * face and the horizontal edge. The result is exposed as an origin, three direction vectors and a
 * PlanInfo that holds the frame and the face centre.
 */
using Microsoft.Extensions.DependencyInjection;
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.CatiaInvokers;
using CatiaInterop.Shared.Models;
using Prism.Services.Dialogs;
using System.Numerics;


namespace System.Windows.Xaml.Models
{
    public class AxisModel
    {

        protected readonly bool _isPartDoc;
        private INFITF.Reference _horDirRef_ForPattener;
        private INFITF.Reference _verDirRef_ForPattener;
        private PlanInfo _supportPlanInfo;
        private MECMOD.Body _supportBody;
        private INFITF.SelectedElement _supportFace;
        private EdgeModel _horEdge;
        private EdgeModel _verEdge;
        private Vector3 _origin;
        private Vector3 _xDir;
        private Vector3 _yDir;
        private Vector3 _zDir;
        private MECMOD.Part _supportPart;

        /// <summary>
        /// X runs along edgex from its start, Z is the face's normal, Y is square to both and points from the
        /// edge into the face (toward its centre); edgey, when given, is the pattern's second direction.
        /// Coordinates are those of the support face's part.
        /// </summary>
        public AxisModel(bool isPartDoc, INFITF.SelectedElement edgex,
            INFITF.SelectedElement edgey, INFITF.SelectedElement supportFace)
        {
            _isPartDoc = isPartDoc;
            SupportFace = supportFace;
            // SupportPart may come back null, in which case SupportBody is null as well because of
            // the ?. access.
            SupportPart = CatiaAppManager.GetPart(supportFace);
            SupportBody = SupportPart?.MainBody;
            HorEdge = new EdgeModel(true, edgex);
            // Without a second edge, both VerEdge and VerDirRef_ForPattener stay null, so callers
            // must check them before using a second pattern direction.
            VerEdge = edgey == null ? null : new EdgeModel(true, edgey);
            HorDirRef_ForPattener = edgex.Reference;
            VerDirRef_ForPattener = edgey?.Reference;
            // Must run last: it reads SupportFace and HorEdge, which are assigned above.
            CalulateAxisThreeDirection();
        }

        public INFITF.Reference HorDirRef_ForPattener { get => _horDirRef_ForPattener; private set => _horDirRef_ForPattener = value; }
        public INFITF.Reference VerDirRef_ForPattener { get => _verDirRef_ForPattener; private set => _verDirRef_ForPattener = value; }
        public PlanInfo SupportPlanInfo { get => _supportPlanInfo; set => _supportPlanInfo = value; }
        public MECMOD.Body SupportBody { get => _supportBody; private set => _supportBody = value; }
        public INFITF.SelectedElement SupportFace { get => _supportFace; set => _supportFace = value; }
        public EdgeModel HorEdge { get => _horEdge; private set => _horEdge = value; }
        public EdgeModel VerEdge { get => _verEdge; set => _verEdge = value; }
        public Vector3 Origin { get => _origin; private set => _origin = value; }
        public Vector3 XDir { get => _xDir; private set => _xDir = value; }
        public Vector3 YDir { get => _yDir; private set => _yDir = value; }
        public Vector3 ZDir { get => _zDir; private set => _zDir = value; }
        public MECMOD.Part SupportPart { get => _supportPart; private set => _supportPart = value; }

        private void CalulateAxisThreeDirection()
        {
            MECMOD.CatiaHelper.GetFaceCenterAndNormal(SupportFace, out var center, out var normal);
            XDir = HorEdge.Direction;
            ZDir = Vector3.Normalize(normal);
            // Y is perpendicular to both Z and X; if the edge runs along the face normal, the
            // cross product is zero and Normalize returns NaN components.
            YDir = Vector3.Normalize(Vector3.Cross(ZDir, XDir));
            // Flips Y toward the face centre: with the edge starting at (0,0,0), the centre at
            // (0,5,0) and Y computed as (0,-1,0), the dot product is -5, so Y becomes (0,1,0).
            if (Vector3.Dot(center - HorEdge.StartPoint, YDir) < 0)
                YDir = -YDir;
            SupportPlanInfo = new PlanInfo(XDir, YDir, ZDir, center);
            // The origin is the edge's start point projected using the plane info built on the
            // line above, so SupportPlanInfo must be set before this call.
            Origin = ShapeModelUtil.ProjectPointToSupportFace(HorEdge.StartPoint, SupportPlanInfo);
        }
    }
}
