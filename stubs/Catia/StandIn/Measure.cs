// Stand-in for CATIA V5 (the host program, not rebuilt): the space-analysis workbench. A measurable reads the
// MeasureData put on the measured object; nothing is computed.
namespace CatiaStandIn;

using System;
using System.Runtime.InteropServices;
using INFITF;
using SPATypeLib;

public class StandInSPAWorkbench : StandInObject, SPAWorkbench
{
    public StandInSPAWorkbench() : base("SPAWorkbench") { }

    public Measurable GetMeasurable(Reference iMeasuredItem)
    {
        var measured = (iMeasuredItem as StandInReference)?.Target ?? iMeasuredItem;
        var data = (measured as StandInObject)?.Measure ?? throw new COMException($"'{measured?.Name}' cannot be measured.");
        return new StandInMeasurable(data) { Owner = this };
    }
}

public class StandInMeasurable(MeasureData data) : StandInObject("Measurable"), Measurable
{
    public double Length => data.Length;
    public double Area => data.Area;
    public double Volume => data.Volume;

    public void GetCOG(Array oCoordinates) => StandInViewpoint3D.Fill(data.Cog ?? throw new COMException("No centre of gravity."), oCoordinates);

    public void GetPointsOnCurve(ref object[] oCoordinates) =>
        StandInViewpoint3D.Fill(data.PointsOnCurve ?? throw new COMException("Not a curve."), oCoordinates);

    public void GetPlane(Array oComponents) => StandInViewpoint3D.Fill(data.Plane ?? throw new COMException("Not a plane."), oComponents);

    public void GetAxis(Array oAxisVector) => StandInViewpoint3D.Fill(data.Axis ?? throw new COMException("Not a revolution surface."), oAxisVector);

    public double Radius => data.Radius;
    public double Perimeter => data.Perimeter;
}
