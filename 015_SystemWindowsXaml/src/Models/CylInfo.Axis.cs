using INFITF;
using MECMOD;
using System.Numerics;

namespace System.Windows.Xaml.Models;

/// <summary>The cylinder's axis ends and the CATIA look-ups its builders use (no caller reaches them).</summary>
public partial class CylInfo
{
    /// <summary>The axis ends on the cylinder's two end faces.</summary>
    public Vector3 Pt1 { get; set; }
    public Vector3 Pt2 { get; set; }

    /// <summary>The centres of the two end circles.</summary>
    public Vector3 CenterPt1 { get; set; }
    public Vector3 CenterPt2 { get; set; }

    public double Height { get; set; }

    private static void NumericalCylinderAnalysis(SelectedElement face, out Vector3 cog, out Vector3 direction,
        out SPATypeLib.Measurable measurable, out double perimeter, out double radius, out double area) =>
        throw new NotSupportedException();

    private static List<SelectedElement> SearchFaceInPart(Part part, out List<string> partNames) =>
        throw new NotSupportedException();
}
