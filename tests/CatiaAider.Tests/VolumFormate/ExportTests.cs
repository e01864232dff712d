/*
 * Tests VolumFormateViewModel on a CatiaSession: RefreshCommand lists the shown part files of the
 * active product, and ExportCommand writes each listed part, in the format named by
 * AppartenanceWindow.Answer, into a folder named after the product beside its saved file. The
 * session's messages and StaticSource.ExportFileFormat show the outcome. AppartenanceWindow.Answer
 * is static, so each test clears it in finally.
 */
using System.IO;
using System.Linq;
using CatiaAider.Modules.VolumFormateModule.ViewModels;
using CatiaAider.Tests.CreateHoles;
using CatiaAider.Tools;
using CatiaStandIn;
using Prism.Events;
using Xunit;

namespace CatiaAider.Tests.VolumFormate;

// The VolumFormate page: the visible parts of the active product, exported in the format typed (jobs 9 and 10).
[Collection("CATIA session")]
public class ExportTests
{
    /// <summary>Car: parts A and B (hidden), and a sub-product with part C; saved in a temporary folder.</summary>
    private static string Car(CatiaSession session)
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var root = ((StandInProductDocument)session.Document).Product;
        root.Products.AddNewComponent("Part", "A");
        ((StandInProduct)root.Products.AddNewComponent("Part", "B")).Shown = false;
        // C sits one level down in a sub-product and is still listed.
        root.Products.AddNewProduct("Sub").Products.AddNewComponent("Part", "C");
        // Saving gives the product a folder: exports go to a Car folder beside Car.CATProduct.
        session.Document.SaveAs(Path.Combine(folder, "Car.CATProduct"));
        return folder;
    }

    [Fact]
    public void Page_ListsTheVisibleParts_AndExport_WritesEachInTheTypedFormat_IntoTheProductsFolder()
    {
        using var session = new CatiaSession("Product");
        var folder = Car(session);
        var page = new VolumFormateViewModel(new EventAggregator());
        page.RefreshCommand.Execute();
        Assert.Equal(new[] { "A.CATPart", "C.CATPart" }, page.Files.Select(f => f.FileName));
        Assert.Equal("C", page.Files[1].FileNameWithoutExtension);

        try
        {
            // The answer is read as a format name; "IGES" picks FileFormat.IGES and .igs files.
            AppartenanceWindow.Answer = (_, _) => "IGES";
            session.Pick(session.Document);           // what SelectElement2 is answered with
            page.ExportCommand.Execute();
            Assert.Equal(new[] { "A.igs", "C.igs" }, Directory.GetFiles(Path.Combine(folder, "Car")).Select(Path.GetFileName).Order());
            Assert.Equal(("导出成功!", FileFormat.IGES), (session.Messages[^1], StaticSource.ExportFileFormat));

            AppartenanceWindow.Answer = (_, _) => "step";   // not a format name: nothing is exported
            page.ExportCommand.Execute();
            // The unmatched answer leaves the folder with the same two files.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Car")).Length);
        }
        finally
        {
            AppartenanceWindow.Answer = null;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Export_FromAPartDocument_AsksForAProduct()
    {
        using var session = new CatiaSession("Part");
        // Saved under a random temporary name so finally can delete it by FullName.
        session.Document.SaveAs(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".CATPart"));
        AppartenanceWindow.Answer = (_, _) => "STEP";
        try
        {
            new VolumFormateViewModel(new EventAggregator()).ExportCommand.Execute();
            Assert.Equal("请先打开文档", Assert.Single(session.Messages));
        }
        finally
        {
            AppartenanceWindow.Answer = null;
            File.Delete(session.Document.FullName);
        }
    }
}
