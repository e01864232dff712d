// Stand-in for CATIA V5's HybridShapeTypeLib type library (wireframe and surface elements and their factory).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace HybridShapeTypeLib;

using System;
using INFITF;
using KnowledgewareTypeLib;
using MECMOD;

public interface HybridShapeFactory : Factory
{
    HybridShapePointCoord AddNewPointCoord(double iX, double iY, double iZ);
    HybridShapeLinePtPt AddNewLinePtPt(Reference iPtOrigine, Reference iPtExtremity);
    HybridShapePointOnCurve AddNewPointOnCurveFromDistance(Reference iCurve, double iLongitude, bool iOrientation);
    HybridShapePlane3Points AddNewPlane3Points(Reference iPoint1, Reference iPoint2, Reference iPoint3);
}

public interface HybridShapePointCoord : Point
{
    Length X { get; }
    Length Y { get; }
    Length Z { get; }
}

public interface HybridShapeLinePtPt : Line;

public interface HybridShapeDirection : HybridShape
{
    void GetComponents(Array oComponents);
}

public interface HybridShapePointOnCurve : Point { }

public interface HybridShapePlane3Points : Plane { }

public interface HybridShapeCircle : HybridShape
{
    Length Radius { get; }
}

public interface HybridShapeEllipse : HybridShape
{
    Length MinorRadius { get; }
}

// Not types of CATIA's library (there: PARTITF.Hole and PARTITF.Pad): a hole feature and a pad as the
// hole finder (System.Windows.Xaml HoleInfo) reads them.
public interface Hole : AnyObject
{
    Point Center { get; }
    HybridShapeDirection Direction { get; }
    Point FirstLimitPoint { get; }
    Point SecondLimitPoint { get; }
}

public interface HybridShapePad : HybridShape
{
    HybridShapePadPoint StartPoint { get; }
    PARTITF.Limit FirstLimit { get; }
    HybridShapeProfile Profile { get; }
}

public interface HybridShapePadPoint : Point
{
    HybridShapePadPlane Plane { get; }
}

public interface HybridShapePadPlane : Plane
{
    HybridShapeDirection Normal { get; }
}

public interface HybridShapeProfile : HybridShape
{
    HybridShapes SubElements { get; }
}
