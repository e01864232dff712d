using System.Collections.Generic;
using System.Numerics;
using System.Windows.Xaml.Models;
using CatiaInterop.Shared.Models;
using HoleTypes2;
using INFITF;
using MECMOD;

namespace CatiaAider.Modules.CreateHolesModule.Service;

/// <summary>
/// Static helpers for taking holes from another part's faces and cutting them into bodies. No state
/// is kept between calls.
/// </summary>
public class CreateHoleByOtherPartImpl
{
    /// <summary>
    /// isMultiSourceFaceMode defaults to false when callers omit it.
    /// </summary>
    public static void CreateHoleByOtherPartMain(
        IHoleCreatePageContext viewModel,
        bool isMultiSourceFaceMode = false)
    {
    }

    private static List<HoleDefinition> CreateHoleByHoleInfoList(
        SelectedElement? willCreatedHolesface,
        PlanInfo? willCreatedHolesFacePlanInfo,
        IHoleCreatePageContext? viewModel,
        bool isMultiSourceFaceMode)
    {
        return null;
    }

    private static List<SelectedElement> GetSelectedElements(Selection selection)
    {
        return null;
    }

    private static void SaveHoleInfoListToDb(List<HoleDefinition> holeInfoList)
    {

    }

    public static void LongHoleAction(IHoleCreatePageContext viewModel)
    {
    }

    private static List<HoleDefinition> GetLongHoleLocationModel(
        List<HoleInfo>? holeInfoList,
        PlanInfo? planInfo,
        bool isMultiSourceFaceMode,
        double z)
    {
        return null;
    }

    private static Vector3 GetHoleLocationInWorld(
        HoleInfo holeInfo,
        PlanInfo? planInfo)
    {
        return default;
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
