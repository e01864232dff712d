namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// Praśba kreacji Labela Siatki.
/// </summary>
/// <param name="Id">ID Linii Siatki</param>
/// <param name="Axis">Oś Linii Siatki</param>
/// <param name="Coordinate">Pozycja w Świecie Porjekcji Linii Siatki</param>
/// <param name="Text">Wartość Labela</param>
public sealed record BaseGridLabelRequest(
	int Id,
	BaseGridLineAxis Axis,
	long Coordinate,
	string Text);
