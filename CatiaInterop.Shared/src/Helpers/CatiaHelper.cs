// The project's own CATIA helper (not a CATIA type): the files that use it import only MECMOD in common.
// Partial, so each part of the program can keep its members beside its own.
namespace MECMOD;

using System;
using System.Globalization;
using System.Numerics;
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.Helpers;
using INFITF;
using SPATypeLib;

public static partial class CatiaHelper
{
    /// <summary>The start direction of a groove sketch on a face: the Y axis.</summary>
    public static Vector3 YOZUnitVector => Vector3.UnitY;

    /// <summary>The part the selected hole (the first selected element) lies in, else the active part.</summary>
    public static object GetCatiaPartBrdyOfSelectedHole() => CatiaAppManager.Part;

    /// <summary>
    /// A dimension typed in an editor as a number (current culture, then invariant); blank or not a number
    /// gives 0. Rounded gives two decimals.
    /// </summary>
    public static double ToDouble(string text, bool rounded)
    {
        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) &&
            !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return 0;
        return rounded ? Math.Round(value, 2) : value;
    }

    /// <summary>
    /// Centre (centre of gravity) and normal of a selected face, measured in its part: the plane's normal for a
    /// planar face, the axis for a cylinder or cone.
    /// </summary>
    public static void GetFaceCenterAndNormal(SelectedElement face, out Vector3 center, out Vector3 normal)
    {
        var measurable = Measure(face);
        center = measurable.GetCOGEx();
        normal = TryGetPlane(measurable, out var plane)
            ? Vector3.Normalize(Vector3.Cross(plane[1], plane[2]))
            : Read(measurable.GetAxis);
    }

    public static bool IsPlanarFace(SelectedElement face) => TryGetPlane(Measure(face), out _);

    /// <summary>Updates a part, or the object in the part that holds it.</summary>
    public static void Update(object item)
    {
        if (item is Part part)
        {
            part.Update();
            return;
        }

        object owner = (item as AnyObject)?.Parent;
        while (owner is AnyObject and not Part) owner = ((AnyObject)owner).Parent;
        (owner as Part)?.UpdateObject((AnyObject)item);
    }

    private static Measurable Measure(SelectedElement element) =>
        ((SPAWorkbench)element.Document.GetWorkbench("SPAWorkbench")).GetMeasurable(element.Reference);

    private static bool TryGetPlane(Measurable measurable, out Vector3[] plane)
    {
        try
        {
            var values = new object[9];
            measurable.GetPlane(values);
            plane = [CATIAObjectEx.VectorFromObject(values), CATIAObjectEx.VectorFromObject(values, 3), CATIAObjectEx.VectorFromObject(values, 6)];
            return true;
        }
        catch (Exception)
        {
            plane = null;
            return false;
        }
    }

    private static Vector3 Read(Action<Array> get)
    {
        var values = new object[3];
        get(values);
        return CATIAObjectEx.VectorFromObject(values);
    }
}
