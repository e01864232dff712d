// Stand-in for CATIA V5's DRAFTINGITF type library (drawings).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace DRAFTINGITF;

using INFITF;
using MECMOD;

public interface DrawingDocument : Document
{
    DrawingSheets Sheets { get; }
}

public interface DrawingSheets : Collection
{
    DrawingSheet ActiveSheet { get; }
    DrawingSheet Item(object iIndex);
    DrawingSheet Add(string iName);
}

public enum CatSheetProjectionMethod
{
    catFirstAngle,
    catThirdAngle
}

public interface DrawingSheet : AnyObject
{
    DrawingViews Views { get; }
    double Scale { get; set; }
    CatSheetProjectionMethod ProjectionMethod { get; set; }
    void SetPaperWidth(double iPaperWidth);
    void SetPaperHeight(double iPaperHeight);
    void Activate();
}

/// <summary>A sheet's views: "Main View" (1) and "Background View" (2) come with every sheet.</summary>
public interface DrawingViews : Collection
{
    DrawingView ActiveView { get; }
    DrawingView Item(object iIndex);
    DrawingView Add(string iName);
}

public interface DrawingView : AnyObject
{
    double x { get; set; }
    double y { get; set; }
    double Scale { get; set; }
    Factory2D Factory2D { get; }
    DrawingViewGenerativeBehavior GenerativeBehavior { get; }
    DrawingTables Tables { get; }
    DrawingComponents Components { get; }
    void Activate();
    /// <summary>Fills xmin, xmax, ymin, ymax of what the view shows, in sheet units.</summary>
    void Size(object[] oValues);
}

public enum CatProjViewType
{
    catTopView,
    catBottomView,
    catLeftView,
    catRightView,
    catRearView
}

public interface DrawingViewGenerativeBehavior : AnyObject
{
    /// <summary>The product or part the view projects.</summary>
    AnyObject Document { get; set; }
    void DefineFrontView(double iH1, double iH2, double iH3, double iV1, double iV2, double iV3);
    void DefineProjectionView(DrawingViewGenerativeBehavior iReferenceView, CatProjViewType iProjViewType);
    void DefineIsometricView(double iH1, double iH2, double iH3, double iV1, double iV2, double iV3);
    void Update();
}

public interface DrawingTables : Collection
{
    DrawingTable Item(object iIndex);
    DrawingTable Add(double iPositionX, double iPositionY, int iNumberOfRow, int iNumberOfColumn, double iRowHeight, double iColumnWidth);
}

public interface DrawingTable : AnyObject
{
    void SetCellString(int iRow, int iCol, string iString);
    void SetColumnSize(int iCol, double iSize);
}

/// <summary>The 2D components (details such as frames and title blocks) placed in a view.</summary>
public interface DrawingComponents : Collection
{
    DrawingComponent Item(object iIndex);
}

public interface DrawingComponent : AnyObject { }

public interface DrawingLeader : AnyObject { }
