namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// Auto tries the other side and the other end of a line when a label does not fit; FixedStep
/// keeps every label where the settings put it.
/// </summary>
public enum BaseGridLayoutType
{
	Auto,
	FixedStep
}

public sealed class BaseGridLayoutSettings
{
	public BaseGridLayoutType Type { get; set; }

	/// <summary>
	/// Distance between grid lines, in mm; lines lie on its multiples.
	/// </summary>
	public double Step { get; set; } = 100;
}

public sealed class BaseGridAxisSettings
{
	public List<BaseGridLabelRequest> Labels { get; } = new List<BaseGridLabelRequest>();
}
