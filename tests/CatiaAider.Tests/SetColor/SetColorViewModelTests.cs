/*
 * Builds the colour page on a CATIA part document made from the CatiaStandIn types and on a
 * temporary database, registering the session, an event aggregator, a recording dialog service and
 * database-backed services in the shared ProviderContainer. The recorder keeps every message shown
 * and every BoltOrShimParameter published; tests use a publish as the sign that a run's
 * confirmation dialog has opened. Confirm then resolves the run delegate the page registered and
 * calls it the way the dialog would. Holes are created with a chosen diameter and direction, and
 * their colours are compared as hex strings. The tests cover presets, diameter rows, the diameter
 * and hole-type runs, and paired holes across a product.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Xaml.Events;
using System.Windows.Xaml.Extensions;
using System.Windows.Xaml.Providers;
using System.Windows.Xaml.Services.Abstractions;
using CatiaAider.Domain.Common;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Domain.Service;
using CatiaAider.Modules.SetColorModule.Adapters;
using CatiaAider.Modules.SetColorModule.Constants;
using CatiaAider.Modules.SetColorModule.Models;
using CatiaAider.Modules.SetColorModule.ViewModels;
using CatiaAider.Services;
using CatiaAider.Tests.Domain;
using CatiaInterop.Shared.Connection;
using CatiaInterop.Shared.Interfaces;
using CatiaStandIn;
using Prism.Events;
using Xunit;

namespace CatiaAider.Tests.SetColor;

// The colour page as the container builds it (FinalAction), on a stand-in CATIA session and a temporary database.
// The page's services are the shared ProviderContainer instances, so these tests run one at a time.
public sealed class SetColorViewModelTests : IDisposable
{
    /// <summary>
    /// Implements the program's own dialog service interface rather than Prism's, recording instead
    /// of showing anything.
    /// </summary>
    private sealed class Dialogs : IDialogService
    {
        public readonly ConcurrentQueue<string> Messages = new();
        /// <summary>
        /// A blocking collection lets tests wait with a timeout for a publish made on another
        /// thread.
        /// </summary>
        public readonly BlockingCollection<BoltOrShimParameter> Published = new();

        public void ShowMessage(string title, string message) => Messages.Enqueue(message);

        public void Publish(BoltOrShimParameter parameter) => Published.Add(parameter);
    }

    private readonly TempDb _db = new();
    private readonly StandInApplication _app = new();
    private readonly Dialogs _dialogs = new();
    private readonly StandInPart _part;

    public SetColorViewModelTests()
    {
        _part = ((StandInPartDocument)_app.Documents.Add("Part")).Part;
        var providers = ProviderContainer.GetInstance();
        providers.RegisterInstance<ICatia>(new Catia { App = _app });
        providers.RegisterInstance<IEventAggregator>(new EventAggregator());
        providers.RegisterInstance<IDialogService>(_dialogs);
        // Every service opens its own connection to the same temporary database, so values one of
        // them writes can be read back by a page opened later.
        providers.RegisterInstance(new CacheService(new SetColorConfigModelService(_db.Open(), TempDb.Mapper)));
        providers.RegisterInstance<IHoleColorModelService>(new HoleColorModelService(_db.Open(), TempDb.Mapper));
        providers.RegisterInstance<IHoleDimensionTemplateService>(new HoleDimensionTemplateService(_db.Open(), TempDb.Mapper));
        // Resets the run delegate to null, so that Confirm waits for the page under test to
        // register its own run instead of finding one left behind by an earlier test.
        providers.RegisterInstance<Func<EventAggregator.CancelEventArgs, bool>>(null);
    }

    public void Dispose() => _db.Dispose();

    /// <summary>
    /// A page as the container finishes it (FinalAction). Here FinalAction stops where it looks for WPF colour
    /// properties (no PresentationCore on this machine): the commands, the stored settings and the handlers are in
    /// place by then; what follows (button fills, the start-up diameter run) is reached through its own calls.
    /// </summary>
    private SetColorViewModel OpenPage()
    {
        // A fresh adapter is registered before each page is constructed, so the new page is built
        // with it.
        ProviderContainer.GetInstance().RegisterInstance(new SetColorConfigAdapter());
        var vm = new SetColorViewModel();
        try
        {
            vm.FinalAction();
            // When FinalAction runs to the end, its one expected publish is taken here, so later
            // TryTake calls see only what the test itself triggers.
            Assert.True(_dialogs.Published.TryTake(out _, 5000));
        }
        catch (FileNotFoundException e) when (e.FileName.StartsWith("PresentationCore"))
        {
        }

        return vm;
    }

    /// <summary>The hole run the user confirms in the dialog, as the dialog service runs it (once the page registered it).</summary>
    private static bool Confirm(bool cancel = false)
    {
        Func<EventAggregator.CancelEventArgs, bool> run = null;
        // Polls for up to five seconds, because the delegate resolves as null until the page
        // replaces the null registered in the constructor.
        Assert.True(SpinWait.SpinUntil(() => (run = ProviderContainer.GetInstance().Resolve<Func<EventAggregator.CancelEventArgs, bool>>()) != null, 5000));
        // Passing Cancel true makes the run return false and leave the holes uncoloured.
        return run(new() { Cancel = cancel });
    }

    private StandInHole Hole(double diameter, params double[] direction)
    {
        var hole = (StandInHole)_part.ShapeFactory.AddNewHoleFromPoint(0, 0, 0, null, 10);
        hole.Diameter.Value = diameter;
        hole.Direction = direction;
        return hole;
    }

    /// <summary>
    /// Formats the first three values as two-digit uppercase hex, for example {171, 205, 239}
    /// becomes "#ABCDEF"; a null colour (an uncoloured hole or body) stays null.
    /// </summary>
    private static string Hex(int[] color) => color == null ? null : $"#{color[0]:X2}{color[1]:X2}{color[2]:X2}";

    [Fact]
    public void A_preset_colours_the_selection_with_its_stored_colour()
    {
        // Stores the Row3 preset in the database before the page opens, so the page loads it at
        // start-up.
        new CacheService(new SetColorConfigModelService(_db.Open(), TempDb.Mapper))
            .SaveObjectToDb(new SetColorConfigModelDto("Row3", "#ABCDEF", "钢").JsonSerialize());
        var vm = OpenPage();
        var body = (StandInBody)_part.MainBody;
        _app.ActiveDocument.Selection.Add(body);

        Assert.Equal(("#ABCDEF", "钢"), (vm.ColorConfig3.ColorHex, vm.ColorConfig3.ButtonContent));
        vm.SetColorCommand.Execute("Row3");
        Assert.Equal("#ABCDEF", Hex(body.Color));

        vm.DeleteAllColorCommand.Execute();
        // Deleting all colours sets the body to #D2D2FF asynchronously, so the test polls for it.
        Assert.True(SpinWait.SpinUntil(() => Hex(body.Color) == "#D2D2FF", 5000));

        _app.ActiveDocument.Selection.Clear();
        // With an empty selection the preset command shows the NoSelection message instead of
        // colouring anything.
        vm.SetColorCommand.Execute("Row1");
        Assert.Contains(Messages.NoSelection, _dialogs.Messages);
    }

    [Fact]
    public void Presets_and_diameter_rows_are_saved_and_loaded_back()
    {
        var vm = OpenPage();
        vm.ColorConfig2.ColorHex = "#123456";
        // Color2 follows ColorConfig2.ColorHex as soon as it is set.
        Assert.Equal("#123456", vm.Color2);
        vm.HoleDiameterColorConfigs[0].Diameter = 12;
        vm.AddHoleDiameterColorRowCommand.Execute();
        vm.HoleDiameterColorConfigs[1].ReverseHex = "#0000FF";

        vm.SaveColorConfigCommand.Execute();
        Assert.Contains("颜色配置保存成功！", _dialogs.Messages);

        // A second page opened on the same database reads back both the presets and the rows;
        // unset hex values come back as the defaults #00FF00 and #FF0000.
        var reloaded = OpenPage();
        Assert.Equal("#123456", reloaded.ColorConfig2.ColorHex);
        Assert.Equal([(12.0, "#00FF00", "#FF0000"), (8.0, "#00FF00", "#0000FF")],
            reloaded.HoleDiameterColorConfigs.Select(r => (r.Diameter, r.PositiveHex, r.ReverseHex)));
    }

    [Fact]
    public void Diameter_rows_add_delete_and_check_before_a_run()
    {
        var vm = OpenPage();
        var first = vm.HoleDiameterColorConfigs[0];

        vm.AddHoleDiameterColorRowCommand.Execute();
        // While the first row has no diameter set, adding shows the tip and adds no row; otherwise
        // the later check could not find only the first row in the list.
        Assert.Contains(Messages.AddHoleDiameterColorRowTip, _dialogs.Messages);
        vm.DeleteHoleDiameterColorRowCommand.Execute(null);
        // Deleting null is ignored and deleting the only row leaves it in place, so the list
        // always keeps at least one row here.
        vm.DeleteHoleDiameterColorRowCommand.Execute(first);
        Assert.Equal([first], vm.HoleDiameterColorConfigs);

        first.Diameter = 10;
        vm.AddHoleDiameterColorRowCommand.Execute();
        // A row added once the first has a diameter defaults to 8, and with two rows the first can
        // be deleted.
        vm.DeleteHoleDiameterColorRowCommand.Execute(first);
        Assert.Equal([8.0], vm.HoleDiameterColorConfigs.Select(r => r.Diameter));

        // A second row of diameter 8 makes a duplicate, which the run refuses with its tip.
        vm.HoleDiameterColorConfigs.Add(new HoleDiameterColorConfigItem { Diameter = 8 });
        vm.SetHoleColorByDiameterCommand.Execute();
        Assert.Contains(Messages.HoleDiameterColorConfigDuplicateTip, _dialogs.Messages);

        vm.HoleDiameterColorConfigs.Clear();
        Assert.True(vm.IsHoleDiameterConfigEmpty);
        vm.SetHoleColorByDiameterCommand.Execute();
        Assert.Contains(Messages.HoleDiameterColorConfigsEmpty, _dialogs.Messages);
        // An empty row list shows its message and publishes no confirmation dialog within 300 ms.
        Assert.False(_dialogs.Published.TryTake(out _, 300));
    }

    [Fact]
    public void Diameter_run_colours_the_holes_of_each_diameter_by_direction_and_stores_the_rows()
    {
        // Two holes of 8 mm point in opposite z directions and one of 10 mm has no matching row.
        var down = Hole(8, 0, 0, -1);
        var up = Hole(8, 1, 0, 0.5);
        var other = Hole(10, 0, 0, 1);
        var vm = OpenPage();
        // Only the positive colour is changed, so the reverse colour stays at its default #FF0000.
        vm.HoleDiameterColorConfigs[0].PositiveHex = "#0000FF";

        vm.ValidateHoleDiameterColorConfigs();
        Assert.True(_dialogs.Published.TryTake(out var dialog, 5000));
        Assert.Equal(Messages.AttachTargetFolder + "孔颜色", dialog.Title);
        // A cancelled run returns false, colours nothing and sets the progress title to the
        // cancelled message.
        Assert.False(Confirm(cancel: true));
        Assert.Equal((null, null, ResourceIds.ActionHasBeenCancelled), (down.Color, up.Color, vm.SubProgressBarTitle));

        Assert.True(Confirm());
        // The hole pointing along -z takes the reverse colour and the one with positive z takes
        // the positive colour, while the 10 mm hole, having no row, stays uncoloured.
        Assert.Equal(("#FF0000", "#0000FF", null), (Hex(down.Color), Hex(up.Color), Hex(other.Color)));
        // All three holes are counted in the progress, including the one without a row.
        Assert.Equal((3, 3), (vm.SubProgressBarValue, vm.SubProgressBarMax));
        // The run stores the rows as JSON in the cache under the adapter's
        // HoleDiameterColorConfigName key.
        var stored = ProviderContainer.GetInstance().Resolve<CacheService>()
            .GetValueFromDb(new SetColorConfigModelDto(SetColorConfigAdapter.HoleDiameterColorConfigName, null, null).JsonSerialize());
        Assert.Contains("#0000FF", stored);

        vm.DeleteHoleByDiameterCommand.Execute();
        // Deleting by diameter resets the coloured holes to #D2D2FF and leaves the 10 mm hole
        // uncoloured.
        Assert.True(SpinWait.SpinUntil(() => Hex(up.Color) == "#D2D2FF" && Hex(down.Color) == "#D2D2FF", 5000));
        Assert.Null(other.Color);
    }

    [Fact]
    public void Hole_type_run_colours_thread_counterbored_pin_and_through_holes_with_the_stored_colours()
    {
        new HoleColorModelService(_db.Open(), TempDb.Mapper).AddAsync(new HoleColorModelDto
        {
            ThroughHoleColorHex = "#000001", PinColorHex = "#000002", ThreadColorHex = "#000003", CounterboredColorHex = "#000004"
        }).Wait();
        // With the pin template set to 6 mm, a plain 6 mm hole counts as a pin hole and a plain 9
        // mm hole counts as a through hole.
        new HoleDimensionTemplateService(_db.Open(), TempDb.Mapper).AddAsync(new HoleDimensionTemplateDto { PinHoleDiameter = 6 }).Wait();
        var through = Hole(9, 0, 0, -1);
        var pin = Hole(6, 0, 0, -1);
        var thread = Hole(6, 0, 0, -1);
        // This hole is also 6 mm, yet it is expected to take the thread colour rather than the pin
        // colour.
        thread.ThreadingMode = PARTITF.CatHoleThreadingMode.catThreadedHoleThreading;
        var counterbored = Hole(9, 0, 0, -1);
        counterbored.Type = PARTITF.CatHoleType.catCounterboredHole;
        var vm = OpenPage();

        vm.SetHoleColorCommand.Execute();
        Assert.True(_dialogs.Published.TryTake(out _, 5000));
        Assert.True(Confirm());

        Assert.Equal(["#000001", "#000002", "#000003", "#000004"], new[] { through, pin, thread, counterbored }.Select(h => Hex(h.Color)));
    }

    [Fact]
    public void Paired_holes_are_those_sharing_an_axis_across_the_product()
    {
        var root = ((StandInProductDocument)_app.Documents.Add("Product")).Product;
        var top = (StandInProduct)root.Products.AddNewComponent("Part", "Top");
        var bottom = (StandInProduct)root.Products.AddNewComponent("Part", "Bottom");
        // The first nine values are an identity rotation and the last three a translation, which
        // moves Bottom by 5 along x and by -20 along z.
        bottom.Position.SetComponents([1, 0, 0, 0, 1, 0, 0, 0, 1, 5.0, 0, -20]);
        StandInHole HoleIn(StandInProduct product, double x)
        {
            // Each component's part is reached through the document that owns its reference.
            var part = ((StandInPartDocument)product.Reference.Owner).Part;
            var hole = (StandInHole)part.ShapeFactory.AddNewHoleFromPoint(x, 0, 0, null, 10);
            hole.Diameter.Value = 8;
            return hole;
        }

        // Top's hole at x = 5 and Bottom's hole at local x = 0 (x = 5 after the move) share an
        // axis, while the hole at local x = 30 lands at x = 35 with no partner.
        var a = HoleIn(top, 5);
        var b = HoleIn(bottom, 0);
        var lone = HoleIn(bottom, 30);
        var vm = OpenPage();

        vm.SetPairedHoleColorCommand.Execute();
        // The paired run needs no confirmation and colours asynchronously, so the test polls until
        // both holes have a colour.
        Assert.True(SpinWait.SpinUntil(() => a.Color != null && b.Color != null, 5000));
        Assert.Equal(("#FF0000", "#FF0000", null), (Hex(a.Color), Hex(b.Color), Hex(lone.Color)));
    }
}
