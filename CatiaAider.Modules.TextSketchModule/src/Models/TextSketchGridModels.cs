using System.Collections.Generic;

namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// Linia Siatki w Domenie Sketcha.
/// </summary>
/// <param name="Id">ID Linii Siatki</param>
/// <param name="Axis">Oś Linii Siatki</param>
/// <param name="Coordinate">Pozycja w Świecie Porjekcji Linii Siatki</param>
/// <param name="Rectangle">Prostokąt Obrysu Linii Siatki</param>
/// <param name="LabelText">Wartość Labela</param>
public sealed record BaseGridLine(
	int Id,
	BaseGridLineAxis Axis,
	long Coordinate,
	GridRect Rectangle,
	string LabelText);
	
/// <summary>
/// Pozycja Siatki w Domenie Sketcha.
/// </summary>
/// <param name="PlaneKind">Typ Siatki</param>
/// <param name="UAxis">Oś U Siatki</param>
/// <param name="VAxis">Oś V Siatki</param>
/// <param name="UDirection">Wektor U Siatki</param>
/// <param name="VDirection">Wektor V Siatki</param>
/// <param name="Corner">Punkt Pozycji Siatki</param>
/// <param name="Bounds">Prostokąt Obrysu Siatki</param>
/// <param name="FirstTheoreticalLength">Długość x Obrysu Siatki</param>
/// <param name="SecondTheoreticalLength">Długość Y Obrysu Siatki</param>
/// <param name="Lines">Kolekcja Linii Siatki</param>
public sealed record BaseGridFrame(
	BaseGridPlaneKind PlaneKind,
	BaseGridWorldAxis UAxis,
	BaseGridWorldAxis VAxis,
	GridVector3 UDirection,
	GridVector3 VDirection,
	GridPoint3 Corner,
	GridRect Bounds,
	double FirstTheoreticalLength,
	double SecondTheoreticalLength,
	IReadOnlyList<BaseGridLine> Lines)
{
	/// <summary>
	/// Recomputed on every read from the current U and V directions; nothing is cached on the
	/// record. The argument order, U then V, sets which side the
	/// normal points to, so swapping the axes reverses the reading side.
	/// </summary>
	public GridVector3 ReadingNormal => GridVector3.Cross(UDirection, VDirection);

	/// <summary>
	/// The plan of this frame with the placed labels.
	/// </summary>
	public BaseGridPlan With(IReadOnlyList<BaseGridLabelLayout> labels) => new(this, labels);
}
