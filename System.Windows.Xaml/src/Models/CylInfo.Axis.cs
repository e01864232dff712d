using INFITF;
using MECMOD;
using System.Numerics;
using CatiaInterop.Shared.Helpers;
using System.Windows.Xaml.Using;

namespace System.Windows.Xaml.Models;

/// <summary>The cylinder's axis ends and the CATIA look-ups its builders use.</summary>
public partial class CylInfo
{
    /// <summary>The axis ends on the cylinder's two end faces.</summary>
    public Vector3 Pt1 { get; set; }
    public Vector3 Pt2 { get; set; }

    /// <summary>The centres of the two end circles.</summary>
    public Vector3 CenterPt1 { get; set; }
    public Vector3 CenterPt2 { get; set; }

    public double Height { get; set; }

    /// <summary>The face measured through CATIA: centre of gravity, axis direction, perimeter, radius, area.</summary>
    private static void NumericalCylinderAnalysis(SelectedElement face, out Vector3 cog, out Vector3 direction,
        out SPATypeLib.Measurable measurable, out double perimeter, out double radius, out double area)
    {
        measurable = ((SPATypeLib.SPAWorkbench)face.Document.GetWorkbench("SPAWorkbench")).GetMeasurable(face.Reference);
        cog = measurable.GetCOGEx();
        var axis = new object[3];
        measurable.GetAxis(axis);
        direction = CATIAObjectEx.VectorFromObject(axis);
        perimeter = measurable.Perimeter;
        radius = measurable.Radius;
        area = measurable.Area;
    }

    /// <summary>The cylindrical faces of the part, found by its document's selection search; a face with no axis is left out.</summary>
    private static List<SelectedElement> SearchFaceInPart(Part part, out List<string> partNames)
    {
        var document = Global.ActiveDoc;
        var selection = document.Selection;
        selection.Clear();
        selection.Add(part);
        selection.Search("Topology.CGMFace,sel");
        var workbench = (SPATypeLib.SPAWorkbench)document.GetWorkbench("SPAWorkbench");
        var faces = new List<SelectedElement>();
        partNames = new List<string>();
        for (var i = 1; i <= selection.Count; i++)
        {
            try
            {
                workbench.GetMeasurable(selection.Item(i).Reference).GetAxis(new object[3]);
            }
            catch (Exception)
            {
                continue;
            }

            faces.Add(selection.Item(i));
            partNames.Add(part.Name);
        }

        return faces;
    }
}
