namespace CatiaAider.UserControls.Controls.CreateHole.Models;

/// <summary>A hole layout the user picks for a hole group: its hole-set name and what it places.</summary>
public class LayoutDiagram
{
    public LayoutDiagram(string name, string description) => (Name, Description) = (name, description);

    public string Name { get; }

    public string Description { get; }
}
