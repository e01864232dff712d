/*
 * Sets each hole feature's depth in the active part to a target chosen per hole.
 * SyncThreadDepthMain takes the part and the page context and runs AlignHoleDepths, which gathers
 * holes from every body. For each hole it uses CalculateThreadDepth when IsThreadedHole accepts
 * the hole, and otherwise the hole's current bottom-limit value. It then passes the name and depth
 * to UpdateHoleDepth. Any exception is shown in a message box.
 */
using CatiaInterop.Shared.Base;
using MECMOD;
using PARTITF;
using System.Runtime.CompilerServices;
using Shape = MECMOD.Shape;

namespace CatiaAider.Modules.CreateHolesModule.Service;

/// <summary>
/// 孔螺纹目标深度字段对齐实现类
/// </summary>
public static partial class SyncThreadDepthImpl
{
    /// <summary>
    /// 孔螺纹目标深度字段对齐主入口
    /// </summary>
    /// <param name="viewModel"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SyncThreadDepthMain(IHoleCreatePageContext viewModel)
    {
        try
        {
            var part = CatiaAppManager.Part;

            AlignHoleDepths(part, viewModel, viewModel.IsThreadDepthSynced);
        }
        catch (Exception ex)
        {
            MessageBoxHelper.TipMessage($"孔螺纹目标深度字段对齐出错：{ex.Message}");
        }

    }

    /// <summary>
    /// 提取现有的所有孔特征
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Hole> GetAllHoles(Part p)
    {
        // A null part yields an empty list. Otherwise only shapes that are Hole features, across
        // all bodies, are returned.
        if (p is null)
        {
            return new List<Hole>();
        }

        var bodies = p.Bodies.ToEnumerable<Body>(t => true).ToList<Body>();
        var shapes = bodies.SelectMany(t => t.Shapes.ToEnumerable<Shape>(t => true)).ToList();
        return shapes.OfType<Hole>().ToList<Hole>();
    }

    /// <summary>
    /// 深度对齐处理
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AlignHoleDepths(Part p,
        IHoleCreatePageContext viewModel, bool isThreadDepthSynced)
    {
        if (p is null)
        {
            return;
        }

        var driFeat = GetAllHoles(p);
        // A shared counter passed by ref to IsThreadedHole for each hole, so its value carries
        // over from one hole to the next.
        int nBifurcate = 0;
        //全量依次处理所有已生成孔，逐个判定螺纹特征并完成深度赋值
        foreach (var item in driFeat)
        {
            // A hole that is not threaded is given its own current bottom depth value, so its
            // target equals what it already has.
            double targetDepth = IsThreadedHole(item, viewModel.EndToEndDepth, ref nBifurcate)
                ? CalculateThreadDepth(item, viewModel.ThreadLength)
                : item.BottomLimit.Dimension.Value;
            UpdateHoleDepth(p, item.Name, targetDepth);
        }
    }
}
