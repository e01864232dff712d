using System.Numerics;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Models;

namespace System.Windows.Xaml.Models;

public partial class EdgeModel
{
    /// <summary>Reads the edge's end points as CATIA measures them (the first and last of its points on curve).</summary>
    private void GetStartPointEndPoint(INFITF.SelectedElement edge)
    {
        var workbench = (SPATypeLib.SPAWorkbench)edge.Document.GetWorkbench("SPAWorkbench");
        var points = new object[9];
        workbench.GetMeasurable(edge.Reference).GetPointsOnCurve(ref points);
        var coordinates = Array.ConvertAll(points, Convert.ToDouble);
        StartPoint = coordinates[..3].ToVector3f();
        EndPoint = coordinates[6..].ToVector3f();
    }
}

public static class ShapeModelUtil
{
    /// <summary>The point moved along the plane's normal onto the plane.</summary>
    public static Vector3 ProjectPointToSupportFace(Vector3 point, PlanInfo plan)
    {
        var normal = Vector3.Normalize(plan.DirectionZ);
        return point - Vector3.Dot(point - plan.OringPoint, normal) * normal;
    }
}
