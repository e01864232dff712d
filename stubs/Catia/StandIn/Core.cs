// Stand-in for CATIA V5 (the host program, not rebuilt): the common base of the in-memory objects behind the
// stand-in type libraries. Nothing here computes geometry; what a measurement reads is data put on the object.
namespace CatiaStandIn;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using INFITF;

public class StandInObject : AnyObject
{
    public StandInObject(string name = "") => Name = name;

    public string Name { get; set; }

    /// <summary>The document, product, collection or application that holds this object.</summary>
    public object Owner { get; set; }

    public dynamic Parent => Owner;

    public virtual Application Application => Owner as Application ?? (Owner as AnyObject)?.Application;

    /// <summary>Objects handed out by GetItem (and Product.GetTechnologicalObject), by name.</summary>
    public Dictionary<string, object> Items { get; } = new();

    public virtual object GetItem(string iIDName) =>
        Items.TryGetValue(iIDName, out var item) ? item : throw new COMException($"'{Name}' has no item '{iIDName}'.");

    /// <summary>Display state set through Selection.VisProperties.</summary>
    public bool Shown { get; set; } = true;

    public int[] Color { get; set; }

    /// <summary>What SPAWorkbench.GetMeasurable reads for this object; null means it cannot be measured.</summary>
    public MeasureData Measure { get; set; }
}

/// <summary>Measurement data of an element, as the model builder gives it (points are x, y, z in sequence).</summary>
public class MeasureData
{
    public double[] Cog { get; set; }
    public double[] PointsOnCurve { get; set; }
    public double Length { get; set; }
    public double Area { get; set; }
    public double Volume { get; set; }
    /// <summary>A planar face: origin and two directions (9 values).</summary>
    public double[] Plane { get; set; }
    /// <summary>A cylindrical or conical face: its axis direction.</summary>
    public double[] Axis { get; set; }
    /// <summary>A circle, arc or cylinder: its radius.</summary>
    public double Radius { get; set; }
    public double Perimeter { get; set; }
}

internal interface IStandInCollection
{
    bool Discard(object item);
}

/// <summary>A 1-based CATIA collection: Item takes a 1-based index or a name.</summary>
public class StandInCollection<T> : StandInObject, Collection, IStandInCollection where T : class
{
    public StandInCollection(object owner, string name) : base(name) => Owner = owner;

    public List<T> List { get; } = new();

    public int Count => List.Count;

    public IEnumerator GetEnumerator() => List.GetEnumerator();

    public T Item(object iIndex) => iIndex is string name
        ? List.FirstOrDefault(i => Matches((AnyObject)i, name)) ?? throw new COMException($"'{Name}' has no item '{name}'.")
        : List.ElementAtOrDefault(Convert.ToInt32(iIndex) - 1) ?? throw new COMException($"'{Name}' has no item {iIndex}.");

    public void Remove(object iIndex) => List.Remove(Item(iIndex));

    public T Append(T item)
    {
        if (item is StandInObject o) o.Owner = this;
        List.Add(item);
        return item;
    }

    protected virtual bool Matches(AnyObject item, string name) => item.Name == name;

    /// <summary>The next default name, e.g. "Body.3".</summary>
    protected string NextName(string prefix) => $"{prefix}.{Count + 1}";

    bool IStandInCollection.Discard(object item) => item is T t && List.Remove(t);
}
