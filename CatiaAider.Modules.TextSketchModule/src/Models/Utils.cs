using System.Globalization;

namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// Shared formatting settings of the grid models.
/// </summary>
internal static class Utils
{
	public static CultureInfo InvariantCulture => CultureInfo.InvariantCulture;
}
