/*
 * Turns an axis and a coordinate into label text; Z gives the bare number, while X and Y get a
 * letter prefix.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

public static class BaseGridLabelFormatter
{
    public static string Format(
        BaseGridWorldAxis axis,
        long coordinate,
        BaseGridCodePosition position)
    {
        if (axis == BaseGridWorldAxis.Z)
            return coordinate.ToString();

        var prefix = axis == BaseGridWorldAxis.X ? "X" : "Y";
        var axisPart = $"{prefix}{coordinate}";
        // For X and 5, AxisOnly gives "X5"; any other position gives "X5X".
        return position == BaseGridCodePosition.AxisOnly ? axisPart : $"{axisPart}{prefix}";
    }
}
