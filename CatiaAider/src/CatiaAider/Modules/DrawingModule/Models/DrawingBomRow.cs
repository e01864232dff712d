namespace CatiaAider.Modules.DrawingModule.Models;

/// <summary>A row of the BOM shown beside the drawing; nothing fills it yet (UpdateBomCommand is not written).</summary>
public class DrawingBomRow
{
}
