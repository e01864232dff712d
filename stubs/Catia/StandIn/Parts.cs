// Stand-in for CATIA V5 (the host program, not rebuilt): parts, bodies, sketches, geometric elements and the
// factories. Factories make objects that hold what they were asked for and list them in Created; no geometry is
// computed. Elements (edges, faces, planes, points) carry the data a test or caller gives them.
namespace CatiaStandIn;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using HybridShapeTypeLib;
using INFITF;
using KnowledgewareTypeLib;
using MECMOD;

public class StandInPart : StandInObject, Part
{
    public StandInPart(string name) : base(name)
    {
        Bodies = new StandInBodies(this);
        MainBody = Bodies.Add();
        HybridBodies = new StandInHybridBodies(this);
        Constraints = new StandInConstraints(this);
        Parameters = new StandInParameters(this, "Parameters");
        ShapeFactory = new StandInShapeFactory { Owner = this };
        HybridShapeFactory = new StandInHybridShapeFactory { Owner = this };
        Items["CATMatManagerVBExt"] = new StandInMaterialManager { Owner = this };
    }

    public StandInBodies Bodies { get; }
    Bodies Part.Bodies => Bodies;
    public Body MainBody { get; set; }
    public StandInHybridBodies HybridBodies { get; }
    HybridBodies Part.HybridBodies => HybridBodies;
    public Constraints Constraints { get; }
    public StandInParameters Parameters { get; }
    Parameters Part.Parameters => Parameters;
    public StandInShapeFactory ShapeFactory { get; }
    Factory Part.ShapeFactory => ShapeFactory;
    public StandInHybridShapeFactory HybridShapeFactory { get; }
    Factory Part.HybridShapeFactory => HybridShapeFactory;
    public AnyObject InWorkObject { get; set; }

    /// <summary>Objects passed to UpdateObject, in order.</summary>
    public List<AnyObject> UpdatedObjects { get; } = new();
    public int UpdateCount { get; private set; }

    public Reference CreateReferenceFromObject(AnyObject iObject) => iObject as Reference ?? new StandInReference(iObject) { Owner = this };
    public void UpdateObject(AnyObject iObject) => UpdatedObjects.Add(iObject);
    public void Update() => UpdateCount++;
}

public class StandInBodies : StandInCollection<Body>, Bodies
{
    public StandInBodies(object owner) : base(owner, "Bodies") { }

    /// <summary>The first body is "PartBody", then "Body.2", "Body.3", …</summary>
    public Body Add() => Append(new StandInBody(Count == 0 ? "PartBody" : NextName("Body")));
}

public class StandInBody : StandInObject, Body
{
    public StandInBody(string name) : base(name)
    {
        Shapes = new StandInShapes(this);
        Sketches = new StandInSketches(this);
        HybridBodies = new StandInHybridBodies(this);
    }

    public StandInShapes Shapes { get; }
    Shapes Body.Shapes => Shapes;
    public Sketches Sketches { get; }
    public HybridBodies HybridBodies { get; }
}

public class StandInShapes(object owner) : StandInCollection<Shape>(owner, "Shapes"), Shapes;

public class StandInConstraints(object owner) : StandInCollection<Constraint>(owner, "Constraints"), Constraints
{
    public Constraint AddMonoEltCst(CatConstraintType iCstType, Reference iFirstElem) =>
        Append(new StandInConstraint(NextName("Constraint"), iCstType, iFirstElem));
}

/// <summary>A constraint on the element it was made for; Dimension holds its value.</summary>
public class StandInConstraint(string name, CatConstraintType type, Reference element) : StandInObject(name), Constraint
{
    public CatConstraintType Type { get; } = type;
    public Reference Element { get; } = element;
    public Dimension Dimension { get; } = new StandInLength("Offset", 0);
    public CatConstraintOrientation Orientation { get; set; }
}

public class StandInHybridShapes(object owner) : StandInCollection<HybridShape>(owner, "HybridShapes"), HybridShapes;

public class StandInHybridBodies(object owner) : StandInCollection<HybridBody>(owner, "HybridBodies"), HybridBodies
{
    public HybridBody Add() => Append(new StandInHybridBody(NextName("Geometrical Set")));
}

public class StandInHybridBody : StandInObject, HybridBody
{
    private readonly StandInHybridShapes _hybridShapes;

    public StandInHybridBody(string name) : base(name)
    {
        _hybridShapes = new StandInHybridShapes(this);
        HybridBodies = new StandInHybridBodies(this);
    }

    public HybridBodies HybridBodies { get; }
    /// <summary>The shape goes into the set's shapes (its Parent), as in CATIA.</summary>
    public void AppendHybridShape(HybridShape iHybriShape) => _hybridShapes.Append(iHybriShape);
}

public class StandInSketches(object owner) : StandInCollection<Sketch>(owner, "Sketches"), Sketches
{
    public Sketch Add(Reference iPlane) => Append(new StandInSketch(NextName("Sketch")) { Plane = iPlane });
}

public class StandInSketch : StandInObject, Sketch
{
    public StandInSketch(string name) : base(name) => Factory2D = new StandInFactory2D { Owner = this };

    public Reference Plane { get; set; }
    public StandInFactory2D Factory2D { get; }
    public bool IsInEdition { get; private set; }
    public Axis2D AbsoluteAxis => new StandInAxis2D { Owner = this };

    /// <summary>Origin, H direction and V direction (9 values) as last set.</summary>
    public double[] AxisData { get; private set; } = [0, 0, 0, 1, 0, 0, 0, 1, 0];

    public Factory2D OpenEdition()
    {
        IsInEdition = true;
        return Factory2D;
    }

    public void CloseEdition() => IsInEdition = false;
    public void SetAbsoluteAxisData(object[] iAxisData) => AxisData = StandInViewpoint3D.ToDoubles(iAxisData);
    public void GetAbsoluteAxisData(object[] oAxisData) => StandInViewpoint3D.Fill(AxisData, oAxisData);
}

public class StandInAxis2D : StandInObject, Axis2D
{
    public StandInAxis2D() : base("AbsoluteAxis") { }
}

public class StandInFactory2D : StandInObject, Factory2D
{
    public List<AnyObject> Created { get; } = new();

    public Point2D CreatePoint(double iX, double iY) => Made(new StandInPoint2D(iX, iY));

    public Line2D CreateLine(double iX1, double iY1, double iX2, double iY2) =>
        Made(new StandInLine2D { StartPoint = new StandInPoint2D(iX1, iY1), EndPoint = new StandInPoint2D(iX2, iY2) });

    public ControlPoint2D CreateControlPoint(double iX, double iY) => Made(new StandInControlPoint2D(iX, iY));

    /// <summary>A spline through the given points (control points or points made by this factory).</summary>
    public Spline2D CreateSpline(object[] iPoints) => Made(new StandInSpline2D { Points = Array.ConvertAll(iPoints, p => (Point2D)p) });

    /// <summary>An arc of the circle from the start to the end angle (radians).</summary>
    public Circle2D CreateCircle(double iCenterX, double iCenterY, double iRadius, double iStartParam, double iEndParam) =>
        Made(new StandInCircle2D { Center = (iCenterX, iCenterY), Radius = iRadius, Angles = (iStartParam, iEndParam) });

    private T Made<T>(T item) where T : StandInObject
    {
        item.Owner = this;
        Created.Add(item);
        return item;
    }
}

public class StandInCircle2D() : StandInObject("Circle"), Circle2D
{
    public (double X, double Y) Center { get; set; }
    public double Radius { get; set; }
    public (double Start, double End) Angles { get; set; }
}

public class StandInPoint2D(double x, double y) : StandInObject("Point"), Point2D
{
    public double X { get; } = x;
    public double Y { get; } = y;

    public void GetCoordinates(Array oCoordinates) => StandInViewpoint3D.Fill([X, Y], oCoordinates);
}

public class StandInControlPoint2D(double x, double y) : StandInPoint2D(x, y), ControlPoint2D;

public class StandInSpline2D : StandInObject, Spline2D
{
    public StandInSpline2D() : base("Spline") { }

    public Point2D[] Points { get; set; }
}

public class StandInLine2D : StandInObject, Line2D
{
    public StandInLine2D() : base("Line") { }

    public Point2D StartPoint { get; set; }
    public Point2D EndPoint { get; set; }
}

public class StandInShapeFactory : StandInObject, PARTITF.ShapeFactory
{
    public List<AnyObject> Created { get; } = new();

    /// <summary>A pocket of the sketch's profile, iHeight deep, appended to the part's in-work (else main) body.</summary>
    public PARTITF.Pocket AddNewPocket(Sketch iSketch, double iHeight)
    {
        var pocket = new StandInPocket { Sketch = iSketch, Height = iHeight, Name = $"Pocket.{Created.Count + 1}" };
        var part = (StandInPart)Owner;
        ((StandInShapes)((part.InWorkObject as Body) ?? part.MainBody).Shapes).Append(pocket);
        Created.Add(pocket);
        return pocket;
    }

    /// <summary>A split of the in-work (else main) body by the element, keeping the given side.</summary>
    public PARTITF.Split AddNewSplit(Reference iSplittingElement, PARTITF.CatSplitSide iSplitSide)
    {
        var split = new StandInSplit(iSplittingElement, iSplitSide);
        Created.Add(split);
        var part = (StandInPart)Owner;
        ((StandInShapes)((part.InWorkObject as Body) ?? part.MainBody).Shapes).Append(split);
        return split;
    }

    /// <summary>A simple hole at the point, iDepth deep into the support, appended to the in-work (else main) body.</summary>
    public PARTITF.Hole AddNewHoleFromPoint(double iX, double iY, double iZ, Reference iSupport, double iDepth)
    {
        var hole = new StandInHole($"Hole.{Created.Count + 1}") { Origin = [iX, iY, iZ], Support = iSupport };
        hole.BottomLimit.Dimension.Value = iDepth;
        return AppendShape(hole);
    }

    private T AppendShape<T>(T shape) where T : Shape
    {
        var part = (StandInPart)Owner;
        ((StandInShapes)((part.InWorkObject as Body) ?? part.MainBody).Shapes).Append(shape);
        Created.Add(shape);
        return shape;
    }
}

/// <summary>A pattern of a shape (in CATIA made by the user, e.g. a rectangular pattern of a hole).</summary>
public class StandInPattern(string name) : StandInObject(name), PARTITF.Pattern
{
    public AnyObject ItemToCopy { get; set; }
}

public class StandInSplit(Reference splittingElement, PARTITF.CatSplitSide splitSide) : StandInObject("Split"), PARTITF.Split
{
    public Reference SplittingElement { get; } = splittingElement;
    public PARTITF.CatSplitSide SplitSide { get; } = splitSide;
}

public class StandInHybridShapeFactory : StandInObject, HybridShapeFactory
{
    public List<AnyObject> Created { get; } = new();

    public HybridShapePointCoord AddNewPointCoord(double iX, double iY, double iZ) => Made(new StandInPointCoord(iX, iY, iZ));

    public HybridShapeLinePtPt AddNewLinePtPt(Reference iPtOrigine, Reference iPtExtremity) =>
        Made(new StandInLinePtPt { PtOrigine = iPtOrigine, PtExtremity = iPtExtremity });

    /// <summary>
    /// Answers where the point at a distance along a curve lies (x, y, z); the stand-in has no curve geometry of its
    /// own. Without it a point on a curve cannot be made.
    /// </summary>
    public Func<Reference, double, bool, double[]> PointOnCurve { get; set; }

    public HybridShapePlane3Points AddNewPlane3Points(Reference iPoint1, Reference iPoint2, Reference iPoint3) =>
        Made(new StandInPlane3Points(iPoint1, iPoint2, iPoint3));

    public HybridShapePointOnCurve AddNewPointOnCurveFromDistance(Reference iCurve, double iLongitude, bool iOrientation) =>
        Made(new StandInPointOnCurve(iCurve, iLongitude, iOrientation)
        {
            Coordinates = PointOnCurve?.Invoke(iCurve, iLongitude, iOrientation) ?? throw new COMException("No curve geometry.")
        });

    private T Made<T>(T item) where T : StandInObject
    {
        item.Owner = this;
        item.Name = $"{item.Name}.{Created.Count + 1}";
        Created.Add(item);
        return item;
    }
}

/// <summary>A reference to an object (what Part.CreateReferenceFromObject and SelectedElement.Reference give).</summary>
public class StandInReference(AnyObject target) : StandInObject(target?.Name ?? ""), Reference
{
    public AnyObject Target { get; } = target;
    public string DisplayName => Name;
}

public class StandInEdge(string name = "Edge") : StandInObject(name), Edge
{
    public string DisplayName => Name;
}

public class StandInFace(string name = "Face") : StandInObject(name), Face
{
    public string DisplayName => Name;
}

/// <summary>A plane with the origin and axes it is given.</summary>
public class StandInPlane(string name = "Plane") : StandInObject(name), Plane
{
    public double[] Origin { get; set; } = [0, 0, 0];
    public double[] FirstAxis { get; set; } = [1, 0, 0];
    public double[] SecondAxis { get; set; } = [0, 1, 0];

    public void GetOrigin(ref object[] oOrigin) => StandInViewpoint3D.Fill(Origin, oOrigin);
    public void GetFirstAxis(ref object[] oFirstAxis) => StandInViewpoint3D.Fill(FirstAxis, oFirstAxis);
    public void GetSecondAxis(ref object[] oSecondAxis) => StandInViewpoint3D.Fill(SecondAxis, oSecondAxis);
}

public class StandInPoint(string name = "Point") : StandInObject(name), Point
{
    public double[] Coordinates { get; set; } = [0, 0, 0];

    public virtual void GetCoordinates(Array oCoordinates) => StandInViewpoint3D.Fill(Coordinates, oCoordinates);
}

public class StandInPointCoord : StandInPoint, HybridShapePointCoord
{
    public StandInPointCoord(double x, double y, double z) : base("Point")
    {
        X = new StandInLength("X", x) { Owner = this };
        Y = new StandInLength("Y", y) { Owner = this };
        Z = new StandInLength("Z", z) { Owner = this };
    }

    public Length X { get; }
    public Length Y { get; }
    public Length Z { get; }

    public override void GetCoordinates(Array oCoordinates) => StandInViewpoint3D.Fill([X.Value, Y.Value, Z.Value], oCoordinates);
}

/// <summary>A plane through three points, as the factory was asked for it.</summary>
public class StandInPlane3Points(Reference point1, Reference point2, Reference point3) : StandInPlane("Plane"), HybridShapePlane3Points
{
    public Reference[] Points { get; } = [point1, point2, point3];
}

/// <summary>A point at a distance along a curve, as the factory was asked for it.</summary>
public class StandInPointOnCurve(Reference curve, double distance, bool orientation) : StandInPoint("Point"), HybridShapePointOnCurve
{
    public Reference Curve { get; } = curve;
    public double Distance { get; } = distance;
    public bool Orientation { get; } = orientation;
}

public class StandInLinePtPt() : StandInObject("Line"), HybridShapeLinePtPt
{
    public Reference PtOrigine { get; set; }
    public Reference PtExtremity { get; set; }
}

public class StandInHole(string name = "Hole") : StandInObject(name), PARTITF.Hole
{
    public StandInLimit BottomLimit { get; } = new();
    PARTITF.Limit PARTITF.Hole.BottomLimit => BottomLimit;
    public Length Diameter { get; } = new StandInLength("Diameter", 10);
    public PARTITF.CatHoleType Type { get; set; }
    public PARTITF.CatHoleThreadingMode ThreadingMode { get; set; } = PARTITF.CatHoleThreadingMode.catSmoothHoleThreading;
    public Length ThreadDepth { get; } = new StandInLength("ThreadDepth", 0);
    public Length ThreadDiameter { get; } = new StandInLength("ThreadDiameter", 0);
    public Length HeadDiameter { get; } = new StandInLength("HeadDiameter", 0);
    public Length HeadDepth { get; } = new StandInLength("HeadDepth", 0);

    /// <summary>Where the hole starts, in the part's coordinates.</summary>
    public double[] Origin { get; set; } = [0, 0, 0];

    /// <summary>The drilling direction, in the part's coordinates.</summary>
    public double[] Direction { get; set; } = [0, 0, -1];

    /// <summary>The face the hole was made on.</summary>
    public Reference Support { get; set; }

    public void GetOrigin(Array oOrigin) => StandInViewpoint3D.Fill(Origin, oOrigin);
    public void GetDirection(Array oDirection) => StandInViewpoint3D.Fill(Direction, oDirection);
}

public class StandInLimit : StandInObject, PARTITF.Limit
{
    public Length Dimension { get; } = new StandInLength("Depth", 10);
    public PARTITF.CatLimitMode LimitMode { get; set; }
    public Reference LimitingElement { get; set; }
}

public class StandInPocket : StandInObject, PARTITF.Pocket
{
    public StandInPocket() : base("Pocket") { }

    public Sketch Sketch { get; set; }
    public double Height { get; set; }
}
