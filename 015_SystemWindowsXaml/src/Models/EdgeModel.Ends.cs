using System.Numerics;
using CatiaInterop.Shared.Models;

namespace System.Windows.Xaml.Models;

public partial class EdgeModel
{
    /// <summary>Reads the edge's end points from CATIA (no caller reaches it).</summary>
    private void GetStartPointEndPoint(INFITF.SelectedElement edge) => throw new NotSupportedException();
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
