// Stand-in for CATIA V5 (the host program, not rebuilt): drawing sheets and views. A view records what it is asked
// to project and draw; nothing is projected, so a view's size is data a test may give (the application's ViewBox).
namespace CatiaStandIn;

using System.Collections.Generic;
using System.Linq;
using DRAFTINGITF;
using INFITF;
using MECMOD;

/// <summary>A sheet with its "Main View" and "Background View"; paper A4 landscape until set.</summary>
public class StandInDrawingSheet : StandInObject, DrawingSheet
{
    public StandInDrawingSheet()
    {
        Views = new StandInDrawingViews(this);
        Views.Add("Main View");
        Views.Add("Background View");
    }

    public StandInDrawingViews Views { get; }
    DrawingViews DrawingSheet.Views => Views;
    public double Scale { get; set; } = 1;
    public CatSheetProjectionMethod ProjectionMethod { get; set; }
    public double PaperWidth { get; set; } = 297;
    public double PaperHeight { get; set; } = 210;
    public void SetPaperWidth(double iPaperWidth) => PaperWidth = iPaperWidth;
    public void SetPaperHeight(double iPaperHeight) => PaperHeight = iPaperHeight;
    public void Activate() => ((StandInDrawingSheets)Owner).Active = this;
}

public class StandInDrawingViews : StandInCollection<DrawingView>, DrawingViews
{
    public StandInDrawingViews(StandInDrawingSheet owner) : base(owner, "Views") { }

    /// <summary>The view last activated, else the main view.</summary>
    public DrawingView ActiveView => Active ?? List.FirstOrDefault();

    public DrawingView Active { get; set; }

    public DrawingView Add(string iName) => Append(new StandInDrawingView { Name = iName });
}

public class StandInDrawingView : StandInObject, DrawingView
{
    public StandInDrawingView()
    {
        Factory2D = new StandInFactory2D { Owner = this };
        GenerativeBehavior = new StandInGenerativeBehavior { Owner = this };
        Tables = new StandInDrawingTables(this);
        Components = new StandInDrawingComponents(this);
    }

    public double x { get; set; }
    public double y { get; set; }
    public double Scale { get; set; } = 1;
    public StandInFactory2D Factory2D { get; }
    Factory2D DrawingView.Factory2D => Factory2D;
    public StandInGenerativeBehavior GenerativeBehavior { get; }
    DrawingViewGenerativeBehavior DrawingView.GenerativeBehavior => GenerativeBehavior;
    public StandInDrawingTables Tables { get; }
    DrawingTables DrawingView.Tables => Tables;
    public StandInDrawingComponents Components { get; }
    DrawingComponents DrawingView.Components => Components;

    public void Activate() => ((StandInDrawingViews)Owner).Active = this;
    public void Size(object[] oValues) => StandInViewpoint3D.Fill(((StandInApplication)Application).ViewBox?.Invoke(this) ?? [0, 0, 0, 0], oValues);
}

/// <summary>Records how the view was defined: front (H, V), a projection of another view, or isometric (H, V).</summary>
public class StandInGenerativeBehavior : StandInObject, DrawingViewGenerativeBehavior
{
    public AnyObject Document { get; set; }
    public string Kind { get; private set; }
    public double[] Directions { get; private set; }
    public DrawingViewGenerativeBehavior ReferenceView { get; private set; }
    public CatProjViewType ProjectionType { get; private set; }
    public int UpdateCount { get; private set; }

    public void DefineFrontView(double iH1, double iH2, double iH3, double iV1, double iV2, double iV3) =>
        (Kind, Directions) = ("Front", [iH1, iH2, iH3, iV1, iV2, iV3]);

    public void DefineProjectionView(DrawingViewGenerativeBehavior iReferenceView, CatProjViewType iProjViewType) =>
        (Kind, ReferenceView, ProjectionType) = ("Projection", iReferenceView, iProjViewType);

    public void DefineIsometricView(double iH1, double iH2, double iH3, double iV1, double iV2, double iV3) =>
        (Kind, Directions) = ("Isometric", [iH1, iH2, iH3, iV1, iV2, iV3]);

    public void Update() => UpdateCount++;
}

public class StandInDrawingTables(StandInDrawingView owner) : StandInCollection<DrawingTable>(owner, "Tables"), DrawingTables
{
    public DrawingTable Add(double iPositionX, double iPositionY, int iNumberOfRow, int iNumberOfColumn, double iRowHeight, double iColumnWidth) =>
        Append(new StandInDrawingTable(iNumberOfRow, iNumberOfColumn, iRowHeight, iColumnWidth) { Name = NextName("Table"), X = iPositionX, Y = iPositionY });
}

/// <summary>A table of cells (1-based) with its row heights and column widths.</summary>
public class StandInDrawingTable : StandInObject, DrawingTable
{
    public StandInDrawingTable(int rows, int columns, double rowHeight, double columnWidth)
    {
        RowSizes = Enumerable.Repeat(rowHeight, rows).ToArray();
        ColumnSizes = Enumerable.Repeat(columnWidth, columns).ToArray();
    }

    public double X { get; set; }
    public double Y { get; set; }
    public double[] RowSizes { get; }
    public double[] ColumnSizes { get; }
    public Dictionary<(int Row, int Column), string> Cells { get; } = new();
    public void SetCellString(int iRow, int iCol, string iString) => Cells[(iRow, iCol)] = iString;
    public void SetColumnSize(int iCol, double iSize) => ColumnSizes[iCol - 1] = iSize;
}

public class StandInDrawingComponents(StandInDrawingView owner) : StandInCollection<DrawingComponent>(owner, "Components"), DrawingComponents
{
    /// <summary>Places a component (a detail such as a frame) under the name; the model builder's call.</summary>
    public DrawingComponent Place(string name) => Append(new StandInDrawingComponent { Name = name });
}

public class StandInDrawingComponent : StandInObject, DrawingComponent { }
