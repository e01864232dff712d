using System.Collections.Generic;
using System.Numerics;
using System.Windows.Xaml.Models;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.Models;
using HoleTypes2;
using INFITF;
using MECMOD;
using PARTITF;

namespace CatiaAider.Modules.CreateHolesModule.Service;

/// <summary>
/// Static helpers for taking holes from another part's faces and cutting them into bodies. No state
/// is kept between calls.
/// </summary>
public class CreateHoleByOtherPartImpl
{
    /// <summary>
    /// isMultiSourceFaceMode defaults to false when callers omit it.
    /// Copies the selected holes of another part onto the selected face (in multi-source-face mode onto every
    /// selected face): each hole goes where its axis meets the face, with its size and thread, HoleDepth deep.
    /// </summary>
    public static void CreateHoleByOtherPartMain(
        IHoleCreatePageContext viewModel,
        bool isMultiSourceFaceMode = false)
    {
        var elements = GetSelectedElements(CatiaAppManager.Acd?.Selection);
        var faces = elements.Where(e => e.Value is Face).ToList();
        if (!elements.Any(e => e.Value is Hole) || faces.Count == 0)
        {
            MessageBoxHelper.TipMessage("请先选择其它零件上的孔和要创建孔的面");
            return;
        }

        foreach (var face in isMultiSourceFaceMode ? faces : faces.Take(1))
            CreateHoleByHoleInfoList(face, GetPlanInfo(face), viewModel, isMultiSourceFaceMode);
    }

    /// <summary>Creates the selected holes on the face; the definitions of the holes made.</summary>
    private static List<HoleDefinition> CreateHoleByHoleInfoList(
        SelectedElement? willCreatedHolesface,
        PlanInfo? willCreatedHolesFacePlanInfo,
        IHoleCreatePageContext? viewModel,
        bool isMultiSourceFaceMode)
    {
        var part = CatiaAppManager.GetPart(willCreatedHolesface);
        var toPart = Invert(willCreatedHolesface.GetMatrixToRoot());
        var definitions = GetSelectedElements(CatiaAppManager.Acd.Selection).Where(e => e.Value is Hole)
            .Select(e => ToDefinition((Hole)e.Value, GetHoleLocationInWorld(ToHoleInfo(e), willCreatedHolesFacePlanInfo), viewModel))
            .ToList();
        var holes = definitions.Select(d =>
        {
            var point = Vector3.Transform(d.GetLocation(), toPart);
            var hole = ((ShapeFactory)part.ShapeFactory).AddNewHoleFromPoint(point.X, point.Y, point.Z,
                willCreatedHolesface.Reference, d.GetDepth());
            hole.BottomLimit.LimitMode = (CatLimitMode)viewModel.HoleLimitType;
            hole.Diameter.Value = d.GetDiameter();
            if (d.GetThreaded())
            {
                hole.ThreadingMode = CatHoleThreadingMode.catThreadedHoleThreading;
                hole.ThreadDiameter.Value = d.GetDiameter();
            }

            part.UpdateObject(hole);
            return hole;
        }).ToList();
        Record(viewModel, part, holes, holes.Select(h => h.ThreadingMode == CatHoleThreadingMode.catThreadedHoleThreading
            ? viewModel.ThreadColor : viewModel.ThroughHoleColor).ToList());
        SaveHoleInfoListToDb(definitions);
        return definitions;
    }

    internal static List<SelectedElement> GetSelectedElements(Selection selection)
    {
        return selection == null
            ? new List<SelectedElement>()
            : selection.Elements().Select(e => (SelectedElement)e.Value).ToList();
    }

    private static void SaveHoleInfoListToDb(List<HoleDefinition> holeInfoList)
    {

    }

    /// <summary>
    /// A long hole on the selected face for each two selected holes of another part: a slot from the one's axis
    /// to the other's, as wide as the larger hole, pocketed HoleDepth deep.
    /// </summary>
    public static void LongHoleAction(IHoleCreatePageContext viewModel)
    {
        var elements = GetSelectedElements(CatiaAppManager.Acd?.Selection);
        var face = elements.FirstOrDefault(e => e.Value is Face);
        var holeInfos = elements.Where(e => e.Value is Hole).Select(ToHoleInfo).ToList();
        if (face == null || holeInfos.Count < 2)
        {
            MessageBoxHelper.TipMessage("请先选择其它零件上的两个孔和要创建长圆孔的面");
            return;
        }

        var planInfo = GetPlanInfo(face);
        var part = CatiaAppManager.GetPart(face);
        var toPart = Invert(face.GetMatrixToRoot());
        var origin = Vector3.Transform(planInfo.OringPoint, toPart);
        var x = Vector3.TransformNormal(planInfo.DirectionX, toPart);
        var y = Vector3.TransformNormal(planInfo.DirectionY, toPart);
        var pockets = new List<Pocket>();
        var slots = GetLongHoleLocationModel(holeInfos, planInfo, false, viewModel.HoleDepth);
        for (var i = 0; i < slots.Count; i++)
        {
            // The slot's centre and direction in the face's sketch.
            var slot = slots[i];
            var centre = Vector3.Transform(slot.GetLocation(), toPart) - origin;
            var along = Vector3.TransformNormal(Vector3.Normalize(GetHoleLocationInWorld(holeInfos[2 * i + 1], planInfo)
                - GetHoleLocationInWorld(holeInfos[2 * i], planInfo)), toPart);
            var (u, v, du, dv) = (Vector3.Dot(centre, x), Vector3.Dot(centre, y), Vector3.Dot(along, x), Vector3.Dot(along, y));
            double r = slot.GetDiameter() / 2, half = slot.GetSpacing() / 2, angle = Math.Atan2(dv, du);
            var sketch = part.MainBody.Sketches.Add(face.Reference);
            sketch.SetAbsoluteAxisData([(double)origin.X, origin.Y, origin.Z, x.X, x.Y, x.Z, y.X, y.Y, y.Z]);
            var factory = sketch.OpenEdition();
            factory.CreateCircle(u + half * du, v + half * dv, r, angle - Math.PI / 2, angle + Math.PI / 2);
            factory.CreateCircle(u - half * du, v - half * dv, r, angle + Math.PI / 2, angle + 3 * Math.PI / 2);
            factory.CreateLine(u + half * du - r * dv, v + half * dv + r * du, u - half * du - r * dv, v - half * dv + r * du);
            factory.CreateLine(u + half * du + r * dv, v + half * dv - r * du, u - half * du + r * dv, v - half * dv - r * du);
            sketch.CloseEdition();
            pockets.Add(((ShapeFactory)part.ShapeFactory).AddNewPocket(sketch, slot.GetDepth()));
        }

        part.Update();
        viewModel.HolePart = part;
        if (!viewModel.CreatedHoleOwners.Contains(part)) viewModel.CreatedHoleOwners.Add(part);
        HoleService.SetColor(CatiaAppManager.Acd.Selection, pockets, viewModel.ThroughHoleColor);
    }

    /// <summary>
    /// One slot for each two holes in turn (a last odd hole is left): centred between their axes on the plane,
    /// running from one to the other, its width the larger hole's diameter, z deep.
    /// </summary>
    private static List<HoleDefinition> GetLongHoleLocationModel(
        List<HoleInfo>? holeInfoList,
        PlanInfo? planInfo,
        bool isMultiSourceFaceMode,
        double z)
    {
        var slots = new List<HoleDefinition>();
        for (var i = 0; i + 1 < holeInfoList.Count; i += 2)
        {
            Vector3 a = GetHoleLocationInWorld(holeInfoList[i], planInfo), b = GetHoleLocationInWorld(holeInfoList[i + 1], planInfo);
            var slot = new HoleDefinition { IsCounterbored = false };
            slot.SetKind(HoleDefinition.HoleKind.ThroughHole);
            slot.SetLocation((a + b) / 2);
            slot.SetSpacing(Vector3.Distance(a, b));
            slot.SetDiameter(2 * Math.Max(holeInfoList[i].Radius, holeInfoList[i + 1].Radius));
            slot.SetDepth(z);
            slots.Add(slot);
        }

        return slots;
    }

    /// <summary>Where the hole's axis meets the plane (its centre moved along the plane's normal onto it).</summary>
    private static Vector3 GetHoleLocationInWorld(
        HoleInfo holeInfo,
        PlanInfo? planInfo)
    {
        return ShapeModelUtil.ProjectPointToSupportFace(holeInfo.COG, planInfo);
    }

    /// <summary>A selected hole in world coordinates: its start point, radius, depth and thread.</summary>
    private static HoleInfo ToHoleInfo(SelectedElement element)
    {
        var hole = (Hole)element.Value;
        var origin = new object[3];
        hole.GetOrigin(origin);
        var position = new Vector3(Convert.ToSingle(origin[0]), Convert.ToSingle(origin[1]), Convert.ToSingle(origin[2]));
        return new HoleInfo
        {
            HoleName = hole.Name,
            COG = Vector3.Transform(position, element.GetMatrixToRoot()),
            Radius = hole.Diameter.Value / 2,
            Height = hole.BottomLimit.Dimension.Value
        };
    }

    private static HoleDefinition ToDefinition(Hole source, Vector3 location, IHoleCreatePageContext viewModel)
    {
        var definition = new HoleDefinition { IsCounterbored = false };
        var threaded = source.ThreadingMode == CatHoleThreadingMode.catThreadedHoleThreading;
        definition.SetKind(threaded ? HoleDefinition.HoleKind.Thread : HoleDefinition.HoleKind.ThroughHole);
        definition.SetThreaded(threaded);
        definition.SetLocation(location);
        definition.SetDiameter(threaded ? source.ThreadDiameter.Value : source.Diameter.Value);
        definition.SetDepth(viewModel.HoleDepth);
        definition.SetDescription(source.Name);
        return definition;
    }

    /// <summary>The selected face's plane in world coordinates: its centre, its normal, and two directions on it.</summary>
    private static PlanInfo GetPlanInfo(SelectedElement face)
    {
        CatiaHelper.GetFaceCenterAndNormal(face, out var center, out var normal);
        var toWorld = face.GetMatrixToRoot();
        var z = Vector3.Normalize(Vector3.TransformNormal(normal, toWorld));
        // X is the world X (else Y, on a face square to X) laid onto the plane.
        var reference = Math.Abs(z.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY;
        var x = Vector3.Normalize(reference - z * Vector3.Dot(z, reference));
        return new PlanInfo(x, Vector3.Cross(z, x), z, Vector3.Transform(center, toWorld));
    }

    internal static Matrix4x4 Invert(Matrix4x4 matrix) => Matrix4x4.Invert(matrix, out var inverse) ? inverse : Matrix4x4.Identity;

    private static void Record(IHoleCreatePageContext viewModel, Part part, List<Hole> holes, List<System.Drawing.Color> colours)
    {
        viewModel.HolePart = part;
        viewModel.CreatedHoles.AddRange(holes);
        if (!viewModel.CreatedHoleOwners.Contains(part)) viewModel.CreatedHoleOwners.Add(part);
        foreach (var group in holes.Zip(colours).GroupBy(p => p.Second))
            HoleService.SetColor(CatiaAppManager.Acd.Selection, group.Select(p => (AnyObject)p.First), group.Key);
    }

    private static void CreateBooleanCut(
        List<HoleDefinition> holeInfoList,
        SelectedElement selectedElement,
        Part parentPart,
        IHoleCreatePageContext viewModel)
    {
    }

    /// <summary>
    /// The result is nullable, so callers must check for null before looking up a body by its name
    /// key.
    /// </summary>
    private static Dictionary<string, Body>? GetBodyList(
        Part part)
    {
        return null;
    }

    private static Dictionary<string, Body>? GetOtherBodyList(
        Part part)
    {
        return null;
    }

    /// <summary>
    /// May return null, so callers must not assume a boolean result body exists.
    /// </summary>
    private static Body? GetFirstBodyBooleanResult(
        Body body,
        string collisionBodyName)
    {
        return null;
    }
}
