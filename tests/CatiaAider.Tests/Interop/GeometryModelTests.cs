namespace CatiaAider.Tests.Interop;

using System.Numerics;
using CatiaInterop.Shared.Models;
using CatiaStandIn;
using ProductStructureTypeLib;
using Xunit;

public class GeometryModelTests
{
    /// <summary>
    /// Root product / sub-product turned 180° about Z at (100,0,0) / part instance turned 90°
    /// about Z at (10,20,30); returns the selection of the root document.
    /// </summary>
    private static (StandInSelection Selection, Product Leaf) NestedPartInstance()
    {
        var app = new StandInApplication();
        var root = (StandInProductDocument)app.Documents.Add("Product");
        var sub = root.Product.Products.AddNewProduct("Sub");
        sub.Position.SetComponents([-1.0, 0.0, 0.0, 0.0, -1.0, 0.0, 0.0, 0.0, 1.0, 100.0, 0.0, 0.0]);
        var leaf = sub.Products.AddNewComponent("Part", "P-001");
        leaf.Position.SetComponents([0.0, 1.0, 0.0, -1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 10.0, 20.0, 30.0]);
        return (root.Selection, leaf);
    }

    [Fact]
    public void PlanInfo_CarriesThePlaneOfAPartUpToTheRootProduct()
    {
        var (selection, leaf) = NestedPartInstance();
        selection.Add(new StandInPlane { Origin = [1, 0, 0], FirstAxis = [1, 0, 0], SecondAxis = [0, 0, 1] }, leaf);
        selection.Add(new StandInEdge(), leaf);

        var plan = new PlanInfo(selection.Item(1));

        Assert.Equal(new Vector3(1, 0, 0), plan.OringPointInPart);
        Assert.Equal(new Vector3(0, -1, 0), plan.DirectionInPartZ);
        // Leaf first, then the sub-product: (1,0,0) → (10,21,30) → (90,-21,30).
        Assert.Equal(new Vector3(90, -21, 30), plan.OringPoint);
        Assert.Equal(new Vector3(0, -1, 0), plan.DirectionX);
        Assert.Equal(new Vector3(-1, 0, 0), plan.Normal);
        Assert.Equal(plan.OringPoint, plan.Point);

        var partOnly = new PlanInfo(selection.Item(1), isNeedCoordInWorld: false);
        Assert.Equal(Vector3.Zero, partOnly.OringPoint);
        Assert.Equal(default, partOnly.MatrixToRoot);

        var notAPlane = new PlanInfo(selection.Item(2));
        Assert.Equal(Vector3.Zero, notAPlane.DirectionInPartX);
    }

    [Fact]
    public void PartEdgeModel_TakesTheCurveEndsInRootCoordinates()
    {
        var (selection, leaf) = NestedPartInstance();
        var edge = new StandInEdge { Measure = new MeasureData { PointsOnCurve = [0, 0, 0, 1, 0, 0, 2, 0, 0], Length = 2 } };
        selection.Add(edge, leaf);
        var model = new PartEdgeModel { SelectedEdge = selection.Item(1) };

        Assert.Equal(new Vector3(90, -20, 30), model.StartPoint);
        Assert.Equal(new Vector3(90, -22, 30), model.EndPoint);
        Assert.Equal(new Vector3(90, -21, 30), model.MiddlePoint);
        Assert.Equal(2, model.Length);

        model.SelectedEdge = null;
        Assert.Equal(new Vector3(90, -22, 30), model.EndPos);
    }
}
