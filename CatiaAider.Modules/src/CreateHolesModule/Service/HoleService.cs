using System.Drawing;
using System.Numerics;
using INFITF;
using MECMOD;

namespace CatiaAider.Modules.CreateHolesModule.Service;

/// <summary>
/// Constraints the hole and groove tools put on sketch elements.
/// </summary>
public static class HoleService
{
    /// <summary>
    /// A named distance constraint on the element, of the given value. The side vector says which way the
    /// dimension points: a vector whose largest component is negative gives the opposite orientation.
    /// </summary>
    public static Constraint CreateCoincidenceDistanceConstraint(Constraints constraints, Reference element,
        Vector3 side, double distance, string name)
    {
        var constraint = constraints.AddMonoEltCst(CatConstraintType.catCstTypeDistance, element);
        constraint.Dimension.Value = distance;
        constraint.Name = name;
        var largest = new[] { side.X, side.Y, side.Z }.MaxBy(Math.Abs);
        constraint.Orientation = largest < 0
            ? CatConstraintOrientation.catCstOrientOpposite
            : CatConstraintOrientation.catCstOrientSame;
        return constraint;
    }

    /// <summary>
    /// Gives the objects the colour through the selection (which then holds them). A transparent colour
    /// (no colour chosen) leaves them as they are.
    /// </summary>
    public static void SetColor(Selection selection, IEnumerable<AnyObject> items, Color color)
    {
        if (color.A == 0) return;
        selection.Clear();
        foreach (var item in items) selection.Add(item);
        if (selection.Count > 0) selection.VisProperties.SetRealColor(color.R, color.G, color.B, 1);
    }
}
