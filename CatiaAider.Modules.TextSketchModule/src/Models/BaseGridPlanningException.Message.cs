namespace CatiaAider.Modules.TextSketchModule.Models;

public sealed partial class BaseGridPlanningException
{
	/// <summary>
	/// The code, then the label that tells where it arose, e.g. "GeometrySegmentDegenerate (zeroVector)".
	/// </summary>
	private static string BuildMessage(BaseGridErrorCode code, string? label) =>
		string.IsNullOrEmpty(label) ? code.ToString() : $"{code} ({label})";
}
