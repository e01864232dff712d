using System;
using System.IO;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using CatiaAider.Shared.Helpers;
using CatiaStandIn;
using MiniExcelLibs;
using Prism.Events;
using ProductStructureTypeLib;
using Xunit;

namespace CatiaAider.Tests.BoltInsert;

/// <summary>
/// An assembly in the CATIA stand-in with plates holding hole features, the bolt and nut/washer library workbooks
/// and their model files in a temporary folder, and the bolt page's view model working on that assembly.
/// </summary>
public sealed class BoltBench : IDisposable
{
    public readonly string Dir = Directory.CreateTempSubdirectory("bolt").FullName;
    public readonly StandInApplication App = new();
    public readonly StandInProductDocument Assembly;
    public readonly EventAggregator Events = new();
    public readonly BoltInsertViewModel ViewModel;

    public BoltBench()
    {
        ConfigHelper.FilePath = Path.Combine(Dir, "appsettings.json");
        Assembly = (StandInProductDocument)App.Documents.Add("Product");
        ViewModel = new BoltInsertViewModel(Events, null) { Document = Assembly };
    }

    public StandInSelection Selection => Assembly.Selection;

    /// <summary>A plate under the assembly with one hole feature starting at (x, 0, 0) and drilled along -Z.</summary>
    public StandInHole Plate(string name, double x, double diameter, double depth)
    {
        var plate = Assembly.Product.Products.AddNewComponent("Part", name);
        var hole = new StandInHole { Origin = [x, 0, 0], Direction = [0, 0, -1] };
        hole.Diameter.Value = diameter;
        hole.BottomLimit.Dimension.Value = depth;
        var part = ((StandInPartDocument)((StandInProduct)plate).Reference.Owner).Part;
        ((StandInShapes)part.MainBody.Shapes).Append(hole);
        return hole;
    }

    /// <summary>Bolt rows "M8 x 16" …; each model is a file Dir/M8x16.CATPart.</summary>
    public string BoltLibrary(params (string Spec, double Length)[] bolts)
    {
        var path = Path.Combine(Dir, "bolts.xlsx");
        var rows = Array.ConvertAll(bolts, b => new
        {
            Specification = b.Spec, Type = "Hex", Length = b.Length, RootPath = Model($"{b.Spec}x{b.Length}"), Suffix = ".CATPart"
        });
        MiniExcel.SaveAs(path, rows);
        return path;
    }

    public string NutWasherLibrary(params (string Type, string Spec, double Thickness, string File)[] parts)
    {
        var path = Path.Combine(Dir, "nuts.xlsx");
        foreach (var p in parts) File.WriteAllText(Path.Combine(Dir, p.File), "");
        MiniExcel.SaveAs(path, Array.ConvertAll(parts, p => new { FileName = p.File, p.Type, Specification = p.Spec, p.Thickness }));
        return path;
    }

    private string Model(string name)
    {
        File.WriteAllText(Path.Combine(Dir, name + ".CATPart"), "");
        return Path.Combine(Dir, name);
    }

    public void Dispose() => Directory.Delete(Dir, true);
}
