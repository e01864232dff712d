// Stand-in for CATIA V5's KnowledgewareTypeLib type library (parameters).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace KnowledgewareTypeLib;

using INFITF;

public interface Parameters : Collection
{
    Parameter Item(object iIndex);
    StrParam CreateString(string iName, string iValue);
    RealParam CreateReal(string iName, double iValue);
    IntParam CreateInteger(string iName, int iValue);
    BoolParam CreateBoolean(string iName, bool iValue);
    Dimension CreateDimension(string iName, string iMagnitude, double iValue);
    void Remove(object iIndex);
}

public interface Parameter : AnyObject
{
    string Comment { get; set; }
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

public interface IntParam : Parameter
{
    int Value { get; set; }
}

public interface BoolParam : Parameter
{
    bool Value { get; set; }
}
