using System.IO;
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using Xunit;

namespace CatiaAider.Tests.BoltInsert;

// The count page's view model builds WPF commands and shows message boxes, so its table and export are followed
// by reading; the row lengths and the project store it rests on are plain.
[Collection("CATIA session")]
public class BoltCountTests
{
    [Fact]
    public void CountRows_TakeTheLengthsFromTheCatalogue_AndTheProjectKeepsThem()
    {
        var screw = new FastenerInfo { FileName = "GB70", TypeName = "Screw", Description = new Description { DefaultDiameterSize = "M8", GasketThickness = "2" } };
        Assert.Equal(38f, DataUtils.CalcLengthWithoutWasher(screw, 40));
        Assert.Equal("22", DataUtils.CalHalfThreadLength(screw, 40));
        Assert.Equal("16", DataUtils.CalHalfThreadLength(screw, 16));
        Assert.Equal("", DataUtils.CalHalfThreadLength(new FastenerInfo { TypeName = "Pin" }, 40));

        using var bench = new BoltBench();
        ProjectPathManager.Folder = Path.Combine(bench.Dir, "projects");
        ProjectPathManager.AddOrSwitchProject("A");
        var row = new BoltBomItem(screw, 30, "空", 4, "", null, "22");
        ProjectPathManager.Save("A", new() { new ProjectRow { FileName = row.FastenerInfo.FileName, Length = row.Length, Count = row.Count } });
        Assert.Equal((30f, 4), (ProjectPathManager.Load("A")[0].Length, ProjectPathManager.Load("A")[0].Count));
        Assert.Equal(new[] { ProjectPathManager.DefaultProject, "A" }, ProjectPathManager.ProjectNames);

        ProjectPathManager.DeleteProject(ProjectPathManager.DefaultProject);
        ProjectPathManager.DeleteProject("A");
        Assert.Equal((ProjectPathManager.DefaultProject, 1), (ProjectPathManager.CurrentProject, ProjectPathManager.ProjectNames.Count));
    }
}
