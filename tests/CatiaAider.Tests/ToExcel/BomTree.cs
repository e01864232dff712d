/*
 * Builds, on a StandInApplication, the product tree shared by the BOM and property-template tests,
 * with three P1 occurrences that all use one reference.
 */
using CatiaStandIn;
using INFITF;
using ProductStructureTypeLib;

namespace CatiaAider.Tests.ToExcel;

/// <summary>A stand-in session with Asm → [P1, P1, Sub → [P2, P1]]; P1 has the user property 颜色=红.</summary>
sealed class BomTree
{
    public readonly StandInApplication App = new();
    public readonly Product Root, Sub, P2;

    public BomTree()
    {
        Root = ((ProductDocument)App.Documents.Add("Product")).Product;
        Root.PartNumber = "Asm";
        var p1 = Root.Products.AddNewComponent("Part", "P1");
        // The later P1 occurrences are added from this document, so one reference product and its
        // user properties serve all three.
        var p1Document = (Document)((StandInProduct)p1).Reference.Owner;
        Root.Products.AddExternalComponent(p1Document);
        Sub = Root.Products.AddNewComponent("Product", "Sub");
        P2 = Sub.Products.AddNewComponent("Part", "P2");
        Sub.Products.AddExternalComponent(p1Document);
        p1.ReferenceProduct.UserRefProperties.CreateString("颜色", "红");
    }
}
