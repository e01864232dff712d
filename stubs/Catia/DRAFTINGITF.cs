// Stand-in for CATIA V5's DRAFTINGITF type library (drawings).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace DRAFTINGITF;

using INFITF;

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

public interface DrawingSheet : AnyObject { }

public interface DrawingLeader : AnyObject { }
