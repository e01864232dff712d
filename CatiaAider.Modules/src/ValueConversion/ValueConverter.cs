/*
 * Helpers converting between coordinate text and doubles.
 */
namespace ValueConversion;

internal static class ValueConverter
{
    public static double Get(string coordinate) => double.Parse(coordinate);

    public static bool IsAffirmative(string coordinate) => !string.IsNullOrWhiteSpace(coordinate);

    public static string FormatDouble(double num)
    {
        // Zero or a negative number gives "1"; e.g. 4 gives "4".
        return num <= 0.0 ? "1" : num.ToString();
    }
}
