// Stand-in for CATIA V5's KnowledgewareTypeLib type library (parameters).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace KnowledgewareTypeLib;

using INFITF;

public interface Parameters : Collection
{
    Parameter Item(object iIndex);
    StrParam CreateString(string iName, string iValue);
    void Remove(object iIndex);
}

public interface Parameter : AnyObject
{
    bool Hidden { get; set; }
    void ValuateFromString(string iValue);
    string ValueAsString();
}

public interface StrParam : Parameter
{
    string Value { get; set; }
}

public interface RealParam : Parameter
{
    double Value { get; set; }
}

public interface Dimension : RealParam { }

public interface Length : Dimension { }
