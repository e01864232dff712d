using System;
using System.Linq;
using System.Numerics;
using CatiaAider.Modules.DrawingModule;
using CatiaAider.Modules.DrawingModule.Models;
using CatiaAider.Modules.ProductStructureModule.Events;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Microsoft.Extensions.DependencyInjection;
using Prism;
using Prism.Events;
using Prism.Ioc;
using DRAFTINGITF;
using Xunit;

namespace CatiaAider.Tests.Drawing;

// The drawing page: the product tree read into the drawing list, the tree edited, view directions, drawings made.
[Collection("CATIA session")]
public sealed class DrawingViewModelTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test starts from an unread
    /// tree and an empty document list.
    /// </summary>
    private readonly DrawingSession _s = new();

    /// <summary>
    /// One test assigns the global connection. Clearing it here keeps that assignment from reaching
    /// the other tests in the shared "CATIA session" collection.
    /// </summary>
    public void Dispose() => Catia.Instance.App = null;

    [Fact]
    public void GetTree_ReadsTheActiveProductIntoNumberedNodes_WithParentsQuantitiesAndProperties()
    {
        _s.Vm.GetTreeCommand.Execute();

        var root = Assert.Single(_s.Vm.ProductInfoTree);
        var nodes = _s.Vm.AllTreeNodes().ToList();
        // Nodes come out depth first, with the root's prefix empty and each child's index appended
        // to its parent's prefix.
        Assert.Equal(new[] { ("", "Asm"), (".1", "P1"), (".2", "P1"), (".3", "Sub"), (".3.1", "P2") }, nodes.Select(n => (n.Prefix, n.PartNumber)));
        Assert.Null(root.Parent);
        Assert.Same(root, nodes[3].Parent);
        Assert.Same(nodes[3], nodes[4].Parent);
        // Quantity counts equal part numbers under the same parent, so both P1 instances read 2.
        Assert.Equal(new[] { "1", "2", "2", "1", "1" }, nodes.Select(n => n.Quantity));
        Assert.Equal("Q235", nodes[1].PropertyKeyValues.Single(p => p.Key == "材料").Value);
        Assert.Same(_s.Root, root.Product);
    }

    [Fact]
    public void RemoveSelectedNodes_TakesAChildFromItsParent_AndARootFromTheTree()
    {
        _s.Vm.GetTreeCommand.Execute();
        var root = _s.Vm.ProductInfoTree[0];
        // Children[2] is the Sub node, the third child of the root.
        var sub = root.Children[2];

        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(sub);
        _s.Vm.RemoveSelectedNodesCommand.Execute();
        Assert.Equal(new[] { "P1", "P1" }, root.Children.Select(n => n.PartNumber));
        // Removing a node also empties the selection, so the second removal below acts only on the
        // root.
        Assert.Empty(_s.Vm.SelectedTreeNodes);

        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(root);
        _s.Vm.RemoveSelectedNodesCommand.Execute();
        Assert.Empty(_s.Vm.ProductInfoTree);
    }

    [Fact]
    public void Orientation_MapsTheChosenAxes_AndTakesTheIsometricPairFromTheCamera()
    {
        // P2's reference product is given a stored Quantity of 9. The check on UserProperties
        // below still reads "1", so the page reports its own count for that key.
        _s.Root.Products.Item(3).Products.Item(1).ReferenceProduct.UserRefProperties.CreateString("Quantity", "9");
        _s.Vm.GetTreeCommand.Execute();
        // This subscription stands in for the camera and answers every direction query with (0,
        // -1, 1).
        _s.Events.GetEvent<GetIsometricCameraReasonableData>().Subscribe(e => e.SaveDirection = new Vector3(0, -1, 1));
        var p2 = _s.Vm.AllTreeNodes().Single(n => n.PartNumber == "P2");
        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(p2);

        // Only the vertical axis chosen: H is V turned a quarter clockwise.
        _s.Vm.DefaultHCheck = null;
        _s.Vm.DefaultVCheck = "X";
        // "EachProduct" works on the selected node alone, here P2.
        _s.Vm.GetSelectedProductProjectOrentationCommand.Execute("EachProduct");
        Assert.Equal((-Vector3.UnitY, Vector3.UnitX), (p2.ProjectModel.HDirection, p2.ProjectModel.VDirection));
        Assert.Equal((-Vector3.UnitY, Vector3.UnitX), (p2.ProjectModel.IsometricUpDir, p2.ProjectModel.IsometricRightDir));
        Assert.Equal(new[] { "1", "1", "P2.1" }, new[] { "Quantity", "Quantity 实例附加", "名称(实例附加)" }.Select(k => p2.ProjectModel.UserProperties[k]));

        // Only the horizontal one: V is H turned a quarter anticlockwise.
        _s.Vm.DefaultHCheck = "Y轴负方向";
        _s.Vm.DefaultVCheck = null;
        _s.Vm.GetSelectedProductProjectOrentationCommand.Execute("EachProduct");
        Assert.Equal((-Vector3.UnitY, Vector3.UnitX), (p2.ProjectModel.HDirection, p2.ProjectModel.VDirection));
        // Each of the two runs above added one page model.
        Assert.Equal(2, _s.Vm.ExportProjectPageModels.Count);
    }

    [Fact]
    public void GetHVDirection_PicksTheDominantAxisThenTheSecond()
    {
        Vector3 direction = default;
        _s.Events.GetEvent<GetIsometricCameraReasonableData>().Subscribe(e => e.SaveDirection = direction);
        Vector3[] For(float x, float y, float z)
        {
            // The local function changes the captured vector before each call, so the handler
            // answers that call with the new direction.
            direction = new Vector3(x, y, z);
            return ProjectModel.GetHVDirection(_s.Events);
        }

        // In these cases the first vector is the second-largest component's axis with that
        // component's sign, and the second is the remaining axis with a positive sign. With (0, 1,
        // -1) the tie gives z first place, so y then x follow. Fewer than two non-zero components
        // give two zero vectors.
        Assert.Equal(new[] { Vector3.UnitY, Vector3.UnitX }, For(0, 1, -1));
        Assert.Equal(new[] { -Vector3.UnitX, Vector3.UnitZ }, For(-0.6f, 1, 0.2f));
        Assert.Equal(new[] { -Vector3.UnitZ, Vector3.UnitY }, For(1, 0.3f, -0.7f));
        Assert.Equal(new[] { Vector3.Zero, Vector3.Zero }, For(0, 0, 1));
        Assert.Equal(new[] { Vector3.Zero, Vector3.Zero }, For(0, 0, 0));
    }

    [Fact]
    public void Drawing_MakesADrawingPerPart_WithItsFrameAndProjectedViews()
    {
        _s.Vm.GetTreeCommand.Execute();
        _s.Vm.DrawSetting.IsSheetNameIsPartNumber = true;
        _s.Vm.DrawSetting.DistanceOfEachDrawing = 20;
        // With assemblies off, only parts are drawn. The two P1 instances give one drawing, so
        // there are two in all.
        _s.Vm.IsDrawingAssembly = false;
        _s.Vm.IsBottomViewSelected = false;
        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(_s.Vm.ProductInfoTree[0]);

        _s.Vm.DrawingCommand.Execute("MultiSheet");

        var drawings = _s.App.Documents.List.OfType<StandInDrawingDocument>().ToList();
        Assert.Equal(new[] { "P1", "P2" }, drawings.Select(d => d.Sheets.ActiveSheet.Name));
        var sheet = (StandInDrawingSheet)drawings[0].Sheets.ActiveSheet;
        // With the default view box, every view has no size. The sheet therefore stays at A3 (420
        // × 297) at 1:1.
        Assert.Equal((420d, 297d, 1d), (sheet.PaperWidth, sheet.PaperHeight, sheet.Scale));
        Assert.Equal(CatSheetProjectionMethod.catFirstAngle, sheet.ProjectionMethod);
        Assert.Equal(8, ((StandInDrawingView)sheet.Views.Item("Background View")).Factory2D.Created.Count);

        var views = sheet.Views.List.Cast<StandInDrawingView>().ToList();
        Assert.Equal(new[] { "Main View", "Background View", "主视图", "俯视图", "左视图", "右视图" }, views.Select(v => v.Name));
        var front = views[2].GenerativeBehavior;
        Assert.Equal("Front", front.Kind);
        // Six numbers: the front view's horizontal direction (1, 0, 0) followed by its vertical
        // direction (0, 1, 0).
        Assert.Equal(new double[] { 1, 0, 0, 0, 1, 0 }, front.Directions);
        Assert.Equal("P1", ((ProductStructureTypeLib.Product)front.Document).PartNumber);
        Assert.All(views.Skip(3), v => Assert.Same(front, v.GenerativeBehavior.ReferenceView));
        Assert.Equal(new[] { CatProjViewType.catTopView, CatProjViewType.catLeftView, CatProjViewType.catRightView },
            views.Skip(3).Select(v => v.GenerativeBehavior.ProjectionType));
        Assert.All(views.Skip(2), v => Assert.Equal(1, v.GenerativeBehavior.UpdateCount));
        // First-angle projection: the top view below the front view, the left view right of it.
        Assert.True(views[3].y < views[2].y && views[4].x > views[2].x);
        // "MultiSheet" draws directly and adds nothing to the export page list.
        Assert.Empty(_s.Vm.ExportProjectPageModels);
    }

    [Fact]
    public void Drawing_FitsSheetSizeAndScaleToTheMeasuredViews()
    {
        _s.Vm.GetTreeCommand.Execute();
        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(_s.Vm.AllTreeNodes().Single(n => n.PartNumber == "P2"));
        // A 1500 × 900 mm front view fits no A3 at 1:1; A2 at 1:4 is the smallest frame it fits.
        _s.App.ViewBox = view => view.Name == "主视图" ? [-750, 750, -450, 450] : [0, 0, 0, 0];

        _s.Vm.DrawingCommand.Execute("MultiSheet");

        var sheet = (StandInDrawingSheet)((StandInDrawingDocument)_s.App.ActiveDocument).Sheets.ActiveSheet;
        Assert.Equal((594d, 420d, 0.25), (sheet.PaperWidth, sheet.PaperHeight, sheet.Scale));
    }

    [Fact]
    public void Drawing_PlacesEveryViewInsideTheInnerFrameLine()
    {
        _s.Vm.GetTreeCommand.Execute();
        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(_s.Vm.AllTreeNodes().Single(n => n.PartNumber == "P2"));
        _s.Vm.IsFirstProjection = false;
        _s.Vm.DrawSetting.DistanceOfEachDrawing = 15;

        _s.Vm.DrawingCommand.Execute("MultiSheet");

        // A3, inner frame line 25 mm from the left edge and 5 mm from the others; the views have no size.
        var sheet = (StandInDrawingSheet)((StandInDrawingDocument)_s.App.ActiveDocument).Sheets.ActiveSheet;
        // The first two views, Main View and Background View, are skipped so that only generated
        // views are checked.
        var views = sheet.Views.List.Cast<StandInDrawingView>().Skip(2).ToList();
        Assert.Equal(5, views.Count);
        // The bounds are 420 − 5 and 297 − 5, which hold the views within the inner frame line.
        Assert.All(views, v => Assert.True(v.x is >= 25 and <= 415 && v.y is >= 5 and <= 292, $"{v.Name} at ({v.x}, {v.y})"));
    }

    [Fact]
    public void Drawing_MakesTheIsometricViewAlongTheActiveViewersSight_OnceTheModuleIsInitialised()
    {
        // A container holding the same event aggregator lets the module's initialisation take part
        // in the camera query; no test handler is subscribed here.
        var container = new PrismContainer(new ServiceCollection());
        container.RegisterInstance<IEventAggregator>(_s.Events);
        container.Build();
        new DrawingModuleProfile().OnInitialized(container);
        Catia.Instance.App = _s.App;
        ((StandInViewpoint3D)_s.App.Windows.Active.Viewer.Viewpoint3D).Sight = [0, -0.6, 0.8];
        _s.Vm.GetTreeCommand.Execute();
        _s.Vm.TreeViewSelectedItemChangedCommand.Execute(_s.Vm.AllTreeNodes().Single(n => n.PartNumber == "P2"));
        // The isometric view is otherwise made only for assemblies, and P2 is a part.
        _s.Vm.IsOnlyCreateIsometricForAssembly = false;

        _s.Vm.DrawingCommand.Execute("MultiSheet");

        var sheet = ((StandInDrawingDocument)_s.App.ActiveDocument).Sheets.ActiveSheet;
        var iso = ((StandInDrawingView)sheet.Views.Item("轴测图")).GenerativeBehavior;
        Assert.Equal("Isometric", iso.Kind);
        // The right direction (1, 0, 0) is written first, then the up direction (0, -1, 0).
        Assert.Equal(new double[] { 1, 0, 0, 0, -1, 0 }, iso.Directions);
    }
}
