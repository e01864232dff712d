// Stand-in for CATIA V5's PARTITF type library (part design features).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace PARTITF;

using INFITF;
using KnowledgewareTypeLib;

public interface ShapeFactory : Factory
{
    Pocket AddNewPocket(MECMOD.Sketch iSketch, double iHeight);
    Split AddNewSplit(Reference iSplittingElement, CatSplitSide iSplitSide);
}

public interface Pocket : MECMOD.Shape { }

public enum CatSplitSide
{
    catPositiveSide,
    catNegativeSide
}

public interface Split : MECMOD.Shape { }

public interface Hole : MECMOD.Shape
{
    Limit BottomLimit { get; }
    Length Diameter { get; }
    void GetOrigin(System.Array oOrigin);
    void GetDirection(System.Array oDirection);
}

public interface Limit : AnyObject
{
    Length Dimension { get; }
}

public interface Pattern : MECMOD.Shape { }
