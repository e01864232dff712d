// Stand-in for CATIA V5's PARTITF type library (part design features).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace PARTITF;

using INFITF;
using KnowledgewareTypeLib;

public interface ShapeFactory : Factory
{
    Pocket AddNewPocket(MECMOD.Sketch iSketch, double iHeight);
    Split AddNewSplit(Reference iSplittingElement, CatSplitSide iSplitSide);
    Hole AddNewHoleFromPoint(double iX, double iY, double iZ, Reference iSupport, double iDepth);
}

public interface Pocket : MECMOD.Shape { }

public enum CatSplitSide
{
    catPositiveSide,
    catNegativeSide
}

public interface Split : MECMOD.Shape { }

public enum CatHoleType
{
    catSimpleHole,
    catTaperedHole,
    catCounterboredHole,
    catSunkHole,
    catCounterdrilledHole
}

public enum CatHoleThreadingMode
{
    catThreadedHoleThreading,
    catSmoothHoleThreading
}

public enum CatLimitMode
{
    catOffsetLimit,
    catUpToNextLimit,
    catUpToLastLimit,
    catUpToPlaneLimit,
    catUpToSurfaceLimit,
    catUpThruNextLimit
}

public interface Hole : MECMOD.Shape
{
    Limit BottomLimit { get; }
    Length Diameter { get; }
    CatHoleType Type { get; set; }
    CatHoleThreadingMode ThreadingMode { get; set; }
    Length ThreadDepth { get; }
    Length ThreadDiameter { get; }
    Length HeadDiameter { get; }
    Length HeadDepth { get; }
    void GetOrigin(System.Array oOrigin);
    void GetDirection(System.Array oDirection);
}

public interface Limit : AnyObject
{
    Length Dimension { get; }
    CatLimitMode LimitMode { get; set; }
    Reference LimitingElement { get; set; }
}

public interface Pattern : MECMOD.Shape
{
    AnyObject ItemToCopy { get; set; }
}
