using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Numerics;
using CatiaAider.Modules.DrawingModule.Models;
using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaInterop.Shared.Interfaces;
using DRAFTINGITF;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.DrawingModule.Impl;

/// <summary>The drawing view's actions on its tree and in CATIA.</summary>
public class DrawingViewImpl : IDrawingViewImpl
{
    private readonly DrawingViewModel _vm;
    private readonly ICatia _catia;

    public DrawingViewImpl(DrawingViewModel vm, ICatia catia) => (_vm, _catia) = (vm, catia);

    private Application App => _catia.App ?? throw new InvalidOperationException("CATIA未连接");

    /// <summary>
    /// A drawing for each product to draw (the pages of the last orientation read, else each selected product):
    /// in a new drawing document, else on a new sheet of the active drawing. The sheet is named from the settings
    /// and holds the front view (the product's H and V directions), the chosen projection views, the isometric view,
    /// and the frame FrameModel fits to them. "OneSheet" places the views as a one-sheet drawing.
    /// </summary>
    public void DrawingAction(string drawingType)
    {
        if (_vm.ExportProjectPageModels.Count == 0) GetSelectedProductProjectOrentationAction("EachProduct");
        var models = _vm.ExportProjectPageModels.SelectMany(page => page).ToList();
        if (models.Count == 0) throw new InvalidOperationException("没有要出图的零部件");
        for (int i = 0; i < models.Count; i++) Draw(models[i], i, drawingType == "OneSheet");
        _vm.ExportProjectPageModels.Clear();
    }

    private void Draw(ProjectModel model, int index, bool isOneSheet)
    {
        var sheet = _vm.IsInNewDrawing
            ? ((DrawingDocument)App.Documents.Add("Drawing")).Sheets.Item(1)
            : (App.ActiveDocument as DrawingDocument ?? throw new InvalidOperationException("请先打开一个工程图")).Sheets.Add("");
        sheet.Name = SheetName(model, index);
        sheet.ProjectionMethod = _vm.IsFirstProjection ? CatSheetProjectionMethod.catFirstAngle : CatSheetProjectionMethod.catThirdAngle;
        sheet.Activate();

        var isPart = model.Product.ReferenceProduct.Parent is PartDocument;
        var views = CreateViews(sheet, model, isPart);
        var frame = FrameModel.GetCorrectFrame(_vm, Measure(views), 0, isPart, isOneSheet);
        sheet.SetPaperWidth(frame.WidthAndHeight.X);
        sheet.SetPaperHeight(frame.WidthAndHeight.Y);
        sheet.Scale = 1.0 / frame.Scale;
        // FrameModel's centre point (but the one-sheet one) counts its Y down from the top: the views go around the
        // middle of the inner frame instead.
        var size = frame.WidthAndHeight;
        var middle = new Vector2((FrameModel.leftMargin + size.X - FrameModel.rightMargin) / 2, (FrameModel.bottomMargin + size.Y - FrameModel.topMargin) / 2);
        Place(views, isOneSheet ? frame.FrameCenterPoint : middle);
        if (_vm.IsWithDrawingFrame) DrawFrame(sheet, frame.WidthAndHeight);
    }

    /// <summary>The part number, else prefix + (start number + index) + suffix.</summary>
    private string SheetName(ProjectModel model, int index)
    {
        var setting = _vm.DrawSetting;
        if (setting.IsSheetNameIsPartNumber) return model.Product.PartNumber;
        var start = int.TryParse(setting.CustomSheetStartNumber, out var number) ? number : 1;
        return $"{setting.SheetNamePrefix}{start + index}{setting.SheetNameSuffix}";
    }

    private Dictionary<string, DrawingView> CreateViews(DrawingSheet sheet, ProjectModel model, bool isPart)
    {
        var views = new Dictionary<string, DrawingView>();
        var front = views["Front"] = AddView(sheet, model, "主视图");
        var (h, v) = (model.HDirection, model.VDirection);
        front.GenerativeBehavior.DefineFrontView(h.X, h.Y, h.Z, v.X, v.Y, v.Z);
        foreach (var (role, selected, type, name) in new[]
        {
            ("Top", _vm.IsTopViewSelected, CatProjViewType.catTopView, "俯视图"),
            ("Bottom", _vm.IsBottomViewSelected, CatProjViewType.catBottomView, "仰视图"),
            ("Left", _vm.IsLeftViewSelected, CatProjViewType.catLeftView, "左视图"),
            ("Right", _vm.IsRightViewSelected, CatProjViewType.catRightView, "右视图"),
        })
        {
            if (!selected) continue;
            views[role] = AddView(sheet, model, name);
            views[role].GenerativeBehavior.DefineProjectionView(front.GenerativeBehavior, type);
        }

        var (right, up) = (model.IsometricRightDir, model.IsometricUpDir);
        if (_vm.IsCreateIsometricDrawing && (!_vm.IsOnlyCreateIsometricForAssembly || !isPart) && right != Vector3.Zero && up != Vector3.Zero)
        {
            var iso = views["Iso"] = AddView(sheet, model, "轴测图");
            iso.GenerativeBehavior.DefineIsometricView(right.X, right.Y, right.Z, up.X, up.Y, up.Z);
            if (double.TryParse(_vm.DrawSetting.IsometricViewScale, NumberStyles.Float, CultureInfo.InvariantCulture, out var scale)) iso.Scale = scale;
        }
        foreach (var view in views.Values) view.GenerativeBehavior.Update();
        return views;
    }

    private DrawingView AddView(DrawingSheet sheet, ProjectModel model, string name)
    {
        var view = sheet.Views.Add(_vm.DrawSetting.IsViewNameWithPartNumber ? $"{model.Product.PartNumber} {name}" : name);
        view.GenerativeBehavior.Document = model.Product;
        return view;
    }

    /// <summary>The views' sizes and scales for FrameModel; the model's sizes go to CatiaModelList.</summary>
    private CATViewsModel Measure(Dictionary<string, DrawingView> views)
    {
        var front = Box(views["Front"]);
        var top = Box(views.GetValueOrDefault("Top"));
        var third = Box(views.GetValueOrDefault("Left"));
        var fourth = Box(views.GetValueOrDefault("Right"));
        _vm.CatiaModelList = [new CatiaModel
        {
            FisrtEleDatumList = [front.Width, front.Height],
            SecEleDatumList = [top.Width, top.Height],
            ThrEleDatumList = [third.Width, third.Height],
            FouEleDatumList = [fourth.Width, fourth.Height],
        }];
        return new CATViewsModel
        {
            ViewScale = Scale(front), ViewWidth = front.Width, ViewHeight = front.Height, ViewCenterPoint = front.Center,
            TopViewScale = Scale(top), TopViewWidth = top.Width, TopViewHeight = top.Height, TopViewCenterPoint = top.Center,
            ThirdViewScale = Scale(third), ThirdViewWidth = third.Width, ThirdViewHeight = third.Height, ThirdViewCenterPoint = third.Center,
            FourthViewScale = Scale(fourth), FourthViewWidth = fourth.Width, FourthViewHeight = fourth.Height, FourthViewCenterPoint = fourth.Center,
            isTri = views.ContainsKey("Left") || views.ContainsKey("Right"),
        };
    }

    /// <summary>0 while the view fits inside the default frame's (A3 at 1:1) inner line, else the times it must be shrunk to fit (2 or more).</summary>
    private static int Scale((double Width, double Height, Vector2 Center) box)
    {
        var times = Math.Max(box.Width / (420 - FrameModel.leftMargin - FrameModel.rightMargin),
            box.Height / (297 - FrameModel.topMargin - FrameModel.bottomMargin));
        return times <= 1 ? 0 : (int)Math.Ceiling(times);
    }

    private static (double Width, double Height, Vector2 Center) Box(DrawingView view)
    {
        if (view == null) return (0, 0, Vector2.Zero);
        var values = new object[4];
        view.Size(values);
        var b = Array.ConvertAll(values, Convert.ToDouble);
        return (b[1] - b[0], b[3] - b[2], new Vector2((float)(b[0] + b[1]) / 2, (float)(b[2] + b[3]) / 2));
    }

    /// <summary>
    /// The front view at the frame's centre, the others around it DistanceOfEachDrawing apart: in third-angle
    /// projection the top view above and the left view left of it, in first-angle the other way round; the
    /// isometric view at the upper right.
    /// </summary>
    private void Place(Dictionary<string, DrawingView> views, Vector2 center)
    {
        var gap = _vm.DrawSetting.DistanceOfEachDrawing;
        var side = _vm.IsFirstProjection ? -1 : 1;
        var front = Box(views["Front"]);
        views["Front"].x = center.X;
        views["Front"].y = center.Y;
        Put("Top", 0, side);
        Put("Bottom", 0, -side);
        Put("Left", -side, 0);
        Put("Right", side, 0);
        Put("Iso", 1, 1);

        void Put(string role, int dx, int dy)
        {
            if (!views.TryGetValue(role, out var view)) return;
            var box = Box(view);
            view.x = center.X + dx * ((front.Width + box.Width) / 2 + gap);
            view.y = center.Y + dy * ((front.Height + box.Height) / 2 + gap);
        }
    }

    /// <summary>The paper's edge and the inner frame line, drawn in the sheet's background view.</summary>
    private static void DrawFrame(DrawingSheet sheet, Vector2 size)
    {
        var factory = sheet.Views.Item("Background View").Factory2D;
        Rectangle(factory, 0, 0, size.X, size.Y);
        Rectangle(factory, FrameModel.leftMargin, FrameModel.bottomMargin, size.X - FrameModel.rightMargin, size.Y - FrameModel.topMargin);
    }

    private static void Rectangle(Factory2D factory, double x1, double y1, double x2, double y2)
    {
        factory.CreateLine(x1, y1, x2, y1);
        factory.CreateLine(x2, y1, x2, y2);
        factory.CreateLine(x2, y2, x1, y2);
        factory.CreateLine(x1, y2, x1, y1);
    }

    /// <summary>
    /// "AllProduct": every instance in the tree of the selected products; otherwise each selected product once,
    /// with the products below it when its IsDrawSub is set (assemblies only while IsDrawingAssembly). Adds a page
    /// of ProjectModels and gives each node its model.
    /// </summary>
    public void GetSelectedProductProjectOrentationAction(string getOrentationType)
    {
        var selected = _vm.SelectedTreeNodes.ToList();
        if (selected.Count == 0) throw new InvalidOperationException("请先在树中选择要出图的零部件");
        var root = _vm.ProductInfoTree.FirstOrDefault()?.Product;
        List<ProductInfoDrawingDTO> nodes;
        if (getOrentationType == "AllProduct")
        {
            var partNumbers = selected.Select(n => n.PartNumber).ToHashSet();
            nodes = _vm.AllTreeNodes().Where(n => partNumbers.Contains(n.PartNumber)).ToList();
            ProjectModel.GetProjectModelsForAllProduct(nodes, root, _vm.EventAggregator, _vm);
        }
        else
        {
            nodes = selected.SelectMany(n => n.IsDrawSub ? DrawingViewModel.Descendants(n) : [n])
                .Where(n => _vm.IsDrawingAssembly || n.Children.Count == 0)
                .DistinctBy(n => n.PartNumber).ToList();
            ProjectModel.GetProjectModelsForEachProduct(nodes, root, _vm.EventAggregator, _vm);
        }
        foreach (var model in _vm.ExportProjectPageModels.LastOrDefault() ?? [])
            foreach (var node in nodes.Where(n => n.Product == model.Product)) node.ProjectModel = model;
    }

    /// <summary>Takes each selected node out of its parent (a root out of the tree) and empties the selection.</summary>
    public void RemoveSelectedNodesAction(ObservableCollection<ProductInfoDrawingDTO> productInfoTree,
        ObservableCollection<ProductInfoDrawingDTO> selectedTreeNodes)
    {
        foreach (var node in selectedTreeNodes.ToList())
        {
            if (node.Parent == null) productInfoTree.Remove(node);
            else node.Parent.Children.Remove(node);
        }
        selectedTreeNodes.Clear();
    }

    /// <summary>The node joins the selection (last = current), draws its sub-products as IsSelectAllDrawSub says, and shows its properties.</summary>
    public void TreeViewSelectedItemChangedAction(ProductInfoDrawingDTO obj)
    {
        if (obj == null) return;
        obj.IsDrawSub = _vm.IsSelectAllDrawSub;
        obj.IsItemSelected = true;
        _vm.SelectedTreeNodes.Remove(obj);
        _vm.SelectedTreeNodes.Add(obj);
        _vm.SelectedProductProperties = obj.PropertyKeyValues;
    }
}
