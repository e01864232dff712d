// Stand-in for CATIA V5 (the host program, not rebuilt): a document's selection. It holds what is added to it and
// records the clipboard operations and searches it is asked for; it evaluates no search query itself.
namespace CatiaStandIn;

using System;
using System.Collections.Generic;
using System.Linq;
using INFITF;
using ProductStructureTypeLib;

public class StandInSelection : StandInObject, Selection
{
    public StandInSelection(StandInDocument document) : base("Selection") => Owner = document;

    public List<StandInSelectedElement> Elements { get; } = new();

    /// <summary>Search, Copy, Paste, PasteSpecial and Delete calls in order, e.g. "PasteSpecial CATPrintMaterial".</summary>
    public List<string> Operations { get; } = new();

    /// <summary>Answers Search with the objects the query selects; without it a search selects nothing.</summary>
    public Func<string, IEnumerable<AnyObject>> SearchResolver { get; set; }

    public int Count => Elements.Count;
    public VisPropertySet VisProperties => new StandInVisPropertySet(this);

    public void Add(AnyObject iObject) => Add(iObject, iObject as Product);

    /// <summary>Adds an element as picked in the context of an instance product (its LeafProduct).</summary>
    public void Add(AnyObject value, AnyObject leafProduct) =>
        Elements.Add(new StandInSelectedElement(value, leafProduct, (Document)Owner) { Owner = this });

    public void Clear() => Elements.Clear();
    public void Remove(int iIndex) => Elements.RemoveAt(iIndex - 1);
    public SelectedElement Item(int iIndex) => Elements[iIndex - 1];
    public SelectedElement Item2(int iIndex) => Elements[iIndex - 1];

    public void Search(string iStringBSTR)
    {
        Operations.Add("Search " + iStringBSTR);
        var found = SearchResolver?.Invoke(iStringBSTR)?.ToList() ?? new List<AnyObject>();
        Clear();
        found.ForEach(Add);
    }

    public void Copy() => Operations.Add("Copy");
    public void Paste() => Operations.Add("Paste");
    public void PasteSpecial(string iFormat) => Operations.Add("PasteSpecial " + iFormat);

    /// <summary>Removes the selected objects from the collections that hold them.</summary>
    public void Delete()
    {
        Operations.Add("Delete");
        foreach (var e in Elements)
            ((e.Value as StandInObject)?.Owner as IStandInCollection)?.Discard(e.Value);
        Clear();
    }

    /// <summary>What the user picks when SelectElement2 asks (given the filter); null or unset: nothing new is picked.</summary>
    public Func<object, AnyObject> UserPick { get; set; }

    /// <summary>The user's pick (UserPick) is added; "Normal" when something is selected, else "Cancel".</summary>
    public string SelectElement2(object iFilterType, string iMessage, bool iObjectSelectionBeforeCommandUsePossibility)
    {
        if (UserPick?.Invoke(iFilterType) is { } picked) Add(picked);
        return Count > 0 ? "Normal" : "Cancel";
    }
}

public class StandInSelectedElement : StandInObject, SelectedElement
{
    public StandInSelectedElement(AnyObject value, AnyObject leafProduct, Document document) : base(value?.Name ?? "")
    {
        Value = value;
        LeafProduct = leafProduct;
        Document = document;
    }

    public AnyObject Value { get; }
    public AnyObject LeafProduct { get; set; }
    public Document Document { get; }
    public Reference Reference => Value as Reference ?? new StandInReference(Value) { Owner = this };
    public string Type => Value?.GetType().Name.Replace("StandIn", "") ?? "";
}

/// <summary>Display properties of the selected objects: sets StandInObject.Shown and Color.</summary>
public class StandInVisPropertySet : StandInObject, VisPropertySet
{
    private readonly StandInSelection _selection;

    public StandInVisPropertySet(StandInSelection selection) : base("VisPropertySet") => _selection = selection;

    private IEnumerable<StandInObject> Targets => _selection.Elements.Select(e => e.Value).OfType<StandInObject>();

    public void SetShow(CatVisPropertyShow iShow)
    {
        foreach (var o in Targets) o.Shown = iShow == CatVisPropertyShow.catVisPropertyShowAttr;
    }

    /// <summary>Shown when every selected object is shown.</summary>
    public void GetShow(out CatVisPropertyShow oShow) => oShow = Targets.All(o => o.Shown)
        ? CatVisPropertyShow.catVisPropertyShowAttr
        : CatVisPropertyShow.catVisPropertyNoShowAttr;

    public void SetRealColor(int iRed, int iGreen, int iBlue, int iInheritance)
    {
        foreach (var o in Targets) o.Color = [iRed, iGreen, iBlue];
    }
}
