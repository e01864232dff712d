// Stand-in for CATIA V5's MECMOD type library (parts, bodies, sketches, topology).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace MECMOD;

using System;
using INFITF;
using KnowledgewareTypeLib;

public interface PartDocument : Document
{
    Part Part { get; }
    ProductStructureTypeLib.Product Product { get; }
}

public interface Part : AnyObject
{
    Bodies Bodies { get; }
    Body MainBody { get; set; }
    HybridBodies HybridBodies { get; }
    Constraints Constraints { get; }
    Parameters Parameters { get; }
    Factory ShapeFactory { get; }
    Factory HybridShapeFactory { get; }
    AnyObject InWorkObject { get; set; }
    Reference CreateReferenceFromObject(AnyObject iObject);
    void UpdateObject(AnyObject iObject);
    void Update();
}

public interface Bodies : Collection
{
    Body Item(object iIndex);
    Body Add();
}

public interface Body : AnyObject
{
    Shapes Shapes { get; }
    Sketches Sketches { get; }
    HybridBodies HybridBodies { get; }
}

public interface Shape : AnyObject { }

public interface Shapes : Collection
{
    Shape Item(object iIndex);
}

public interface HybridBodies : Collection
{
    HybridBody Item(object iIndex);
    HybridBody Add();
}

public interface HybridBody : AnyObject
{
    HybridBodies HybridBodies { get; }
    void AppendHybridShape(HybridShape iHybriShape);
}

public interface HybridShape : AnyObject { }

public interface HybridShapes : Collection
{
    HybridShape Item(object iIndex);
}

public enum CatConstraintType
{
    catCstTypeReference,
    catCstTypeDistance,
    catCstTypeOn,
    catCstTypeConcentric,
    catCstTypeTangency,
    /// <summary>
    /// Only the first six of CATIA's constraint types, in CATIA's order; CATIA's enum goes on past
    /// length with angle, parallelism and further types, which cannot be named here.
    /// </summary>
    catCstTypeLength
}

public enum CatConstraintOrientation
{
    catCstOrientSame,
    catCstOrientOpposite
}

public interface Constraint : AnyObject
{
    Dimension Dimension { get; }
    CatConstraintOrientation Orientation { get; set; }
}

public interface Constraints : Collection
{
    Constraint Item(object iIndex);
    Constraint AddMonoEltCst(CatConstraintType iCstType, Reference iFirstElem);
}

public interface Boundary : Reference { }

public interface Edge : Boundary { }

public interface Face : Boundary { }

public interface Point : HybridShape
{
    void GetCoordinates(Array oCoordinates);
}

public interface Line : HybridShape { }

public interface Plane : HybridShape
{
    void GetOrigin(ref object[] oOrigin);
    void GetFirstAxis(ref object[] oFirstAxis);
    void GetSecondAxis(ref object[] oSecondAxis);
}

public interface Sketches : Collection
{
    Sketch Item(object iIndex);
    Sketch Add(Reference iPlane);
}

public interface Sketch : AnyObject
{
    Axis2D AbsoluteAxis { get; }
    Factory2D OpenEdition();
    void CloseEdition();
    void SetAbsoluteAxisData(object[] iAxisData);
    void GetAbsoluteAxisData(object[] oAxisData);
}

public interface Axis2D : AnyObject { }

public interface Factory2D : Factory
{
    Point2D CreatePoint(double iX, double iY);
    Line2D CreateLine(double iX1, double iY1, double iX2, double iY2);
    ControlPoint2D CreateControlPoint(double iX, double iY);
    Spline2D CreateSpline(object[] iPoints);
    Circle2D CreateCircle(double iCenterX, double iCenterY, double iRadius, double iStartParam, double iEndParam);
}

public interface Circle2D : AnyObject { }

public interface ControlPoint2D : Point2D { }

public interface Spline2D : AnyObject { }

public interface Point2D : AnyObject
{
    void GetCoordinates(Array oCoordinates);
}

public interface Line2D : AnyObject
{
    Point2D StartPoint { get; set; }
    Point2D EndPoint { get; set; }
}
