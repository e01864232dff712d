// Stand-in for CATIA V5 (the host program, not rebuilt): knowledgeware parameters held in memory.
namespace CatiaStandIn;

using System;
using System.Globalization;
using System.Linq;
using INFITF;
using KnowledgewareTypeLib;

public class StandInParameters(object owner, string name) : StandInCollection<Parameter>(owner, name), Parameters
{
    public StrParam CreateString(string iName, string iValue) => Add(new StandInStrParam(iName) { Value = iValue });

    /// <summary>A parameter is found by its full name or by its last segment ("Part1\Length.1" by "Length.1").</summary>
    protected override bool Matches(AnyObject item, string name) => item.Name == name || item.Name.EndsWith("\\" + name);

    private T Add<T>(T parameter) where T : class, Parameter => (T)Append(parameter);
}

public abstract class StandInParameter(string name) : StandInObject(name), Parameter
{
    public bool Hidden { get; set; }
    public abstract void ValuateFromString(string iValue);
    public abstract string ValueAsString();

    /// <summary>The leading number of a value such as "12.5mm".</summary>
    protected static double ParseNumber(string text)
    {
        var number = new string(text.Trim().TakeWhile(c => char.IsDigit(c) || "+-.eE".Contains(c)).ToArray());
        return double.Parse(number, CultureInfo.InvariantCulture);
    }
}

public class StandInStrParam(string name) : StandInParameter(name), StrParam
{
    public string Value { get; set; } = "";
    public override void ValuateFromString(string iValue) => Value = iValue;
    public override string ValueAsString() => Value;
}

public class StandInRealParam(string name) : StandInParameter(name), RealParam
{
    public double Value { get; set; }
    public override void ValuateFromString(string iValue) => Value = ParseNumber(iValue);
    public override string ValueAsString() => Value.ToString(CultureInfo.InvariantCulture);
}

/// <summary>A length (mm).</summary>
public class StandInLength : StandInRealParam, Length
{
    public StandInLength(string name, double value) : base(name) => Value = value;

    public override string ValueAsString() => base.ValueAsString() + "mm";
}
