namespace CatiaAider.UserControls.Controls.CreateHole.Services;

/// <summary>Which hole layouts are bonded hole sets.</summary>
public class BondedHoleService
{
    public static BondedHoleService Instance { get; } = new();

    /// <summary>
    /// A double hole set places two through holes side by side ("hh" in the layout code, e.g. "hh", "hphhph").
    /// </summary>
    public bool GetIsDoubleHoleSet(string layoutGroup) => layoutGroup?.Contains("hh") == true;
}
