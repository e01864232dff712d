// Stand-in for CATIA V5's SPATypeLib type library (space analysis: measurements).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace SPATypeLib;

using System;
using INFITF;

public interface SPAWorkbench : Workbench
{
    Measurable GetMeasurable(Reference iMeasuredItem);
}

public interface Measurable : AnyObject
{
    double Length { get; }
    double Area { get; }
    double Volume { get; }
    void GetCOG(Array oCoordinates);
    void GetPointsOnCurve(ref object[] oCoordinates);
    /// <summary>A plane's origin, then its two directions (9 values).</summary>
    void GetPlane(Array oComponents);
    /// <summary>The axis direction of a cylinder or cone (3 values).</summary>
    void GetAxis(Array oAxisVector);
    /// <summary>The radius of a circle, arc or cylinder.</summary>
    double Radius { get; }
    /// <summary>The perimeter of a surface.</summary>
    double Perimeter { get; }
}
