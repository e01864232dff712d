using System.Linq;
using CatiaAider.Modules.TextSketchModule.Models;
using INFITF;
using MECMOD;
using SPATypeLib;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// The base-grid job's CATIA side: reading the picked edges and plane, and creating the labels.
    /// </summary>
    public static class BaseGridCatia
    {
        /// <summary>
        /// Engraving depth of the label pockets, in mm.
        /// </summary>
        public const double PocketDepth = 0.5;

        public static GridSegment3 ReadEdge(Document document, SelectedElement edge)
        {
            try
            {
                var measurable = ((SPAWorkbench)document.GetWorkbench("SPAWorkbench")).GetMeasurable(edge.Reference);
                var c = new object[9];
                measurable.GetPointsOnCurve(ref c);
                var d = c.Select(Convert.ToDouble).ToArray();
                return new GridSegment3(new GridPoint3(d[0], d[1], d[2]), new GridPoint3(d[6], d[7], d[8]));
            }
            catch (Exception ex) when (ex is not BaseGridPlanningException)
            {
                throw new BaseGridPlanningException(BaseGridErrorCode.InvalidEdge, edge.Reference.DisplayName, ex);
            }
        }

        public static GridPlane3 ReadPlane(SelectedElement picked)
        {
            if (picked.Value is not MECMOD.Plane plane)
                throw new BaseGridPlanningException(BaseGridErrorCode.UnsupportedPlane, picked.Reference.DisplayName);
            object[] origin = new object[3], first = new object[3], second = new object[3];
            plane.GetOrigin(ref origin);
            plane.GetFirstAxis(ref first);
            plane.GetSecondAxis(ref second);
            GridVector3 Vector(object[] v) => new(Convert.ToDouble(v[0]), Convert.ToDouble(v[1]), Convert.ToDouble(v[2]));
            var o = Vector(origin);
            return new GridPlane3(new GridPoint3(o.X, o.Y, o.Z), GridVector3.Cross(Vector(first), Vector(second)).Normalize());
        }

        /// <summary>
        /// A sketch on the support plane whose axes are the board's U and V world axes, so sketch
        /// coordinates are the world's; each label's text moved into its bounds; a pocket of the
        /// sketch when asked; then the part is updated.
        /// </summary>
        public static Sketch Create(PartDocument document, Reference plane, BaseGridPlan plan, IReadOnlyList<BaseGridTextGeometry> texts, bool createPocket)
        {
            var frame = plan.Frame;
            var elements = new List<IGeomElement>();
            foreach (var label in plan.Labels)
            {
                var text = texts.First(t => t.Id == label.Id);
                TextLayoutService.Translate(text.Elements, label.Bounds.MinU - label.SourceMinU, label.Bounds.MinV - label.SourceMinV);
                elements.AddRange(text.Elements);
            }

            var u = GridVector3.FromAxis(frame.UAxis);
            var v = GridVector3.FromAxis(frame.VAxis);
            // The plane's point nearest the world origin, so that (h, v) = (U, V) on the plane.
            var normal = frame.ReadingNormal.Normalize();
            var o = normal * GridVector3.Dot(frame.Corner - new GridPoint3(0, 0, 0), normal);
            var axis = new object[] { o.X, o.Y, o.Z, u.X, u.Y, u.Z, v.X, v.Y, v.Z };

            var part = document.Part;
            Sketch sketch;
            try
            {
                sketch = TextSketchService.WriteToSketch(part, plane, elements, axis);
            }
            catch (Exception ex)
            {
                throw new BaseGridPlanningException(BaseGridErrorCode.SketchCreationFailed, null, ex);
            }
            if (createPocket)
            {
                try
                {
                    ((PARTITF.ShapeFactory)part.ShapeFactory).AddNewPocket(sketch, PocketDepth);
                }
                catch (Exception ex)
                {
                    throw new BaseGridPlanningException(BaseGridErrorCode.PocketCreationFailed, sketch.Name, ex);
                }
                try
                {
                    part.Update();
                }
                catch (Exception ex)
                {
                    throw new BaseGridPlanningException(BaseGridErrorCode.TargetPartUpdateFailed, null, ex);
                }
            }
            return sketch;
        }
    }
}
