/*
 * Builds the product tree through the product interfaces of a new application, then wires a
 * DrawingViewModel to that application, an in-memory config and an event aggregator.
 */
using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using INFITF;
using Prism.Events;
using ProductStructureTypeLib;

namespace CatiaAider.Tests.Drawing;

/// <summary>A stand-in session with the product Asm → [P1, P1, Sub → [P2]] and the drawing page on it.</summary>
sealed class DrawingSession
{
    public readonly StandInApplication App = new();
    public readonly MemoryConfig Config = new();
    public readonly EventAggregator Events = new();
    public readonly Product Root;
    public readonly DrawingViewModel Vm;

    public DrawingSession()
    {
        Root = ((ProductDocument)App.Documents.Add("Product")).Product;
        Root.PartNumber = "Asm";
        var p1 = Root.Products.AddNewComponent("Part", "P1");
        // The second P1 is added from the first one's part document, so both instances share one
        // reference product.
        Root.Products.AddExternalComponent((Document)((StandInProduct)p1).Reference.Owner);
        var sub = Root.Products.AddNewComponent("Product", "Sub");
        sub.Products.AddNewComponent("Part", "P2");
        // The property is set on the shared reference product, so both P1 instances carry it.
        p1.ReferenceProduct.UserRefProperties.CreateString("材料", "Q235");
        // The settings view model reads the public Config field, so a test can set values before
        // using Vm.
        Vm = new DrawingViewModel(new Catia { App = App }, Events, new DrawingSettingViewModel(Config));
    }
}
