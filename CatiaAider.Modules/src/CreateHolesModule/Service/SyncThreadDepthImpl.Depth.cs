using MECMOD;
using PARTITF;

namespace CatiaAider.Modules.CreateHolesModule.Service;

public static partial class SyncThreadDepthImpl
{
    /// <summary>
    /// Whether the hole's thread depth is calculated: a threaded hole shallower than endToEndDepth. A threaded
    /// hole at least that deep is threaded end to end: it is counted and keeps its full depth.
    /// </summary>
    private static bool IsThreadedHole(Hole hole, double endToEndDepth, ref int endToEndCount)
    {
        if (hole.ThreadingMode != CatHoleThreadingMode.catThreadedHoleThreading)
            return false;
        if (hole.BottomLimit.Dimension.Value < endToEndDepth)
            return true;
        endToEndCount++;
        return false;
    }

    /// <summary>The thread length, at most the hole's depth; no length (0 or less) threads the whole depth.</summary>
    private static double CalculateThreadDepth(Hole hole, double threadLength)
    {
        var depth = hole.BottomLimit.Dimension.Value;
        return threadLength > 0 ? Math.Min(threadLength, depth) : depth;
    }

    /// <summary>Sets the thread depth of the named hole; a hole with no thread is left as it is.</summary>
    private static void UpdateHoleDepth(Part p, string holeName, double threadDepth)
    {
        var hole = GetAllHoles(p).FirstOrDefault(h => h.Name == holeName);
        if (hole?.ThreadingMode != CatHoleThreadingMode.catThreadedHoleThreading)
            return;
        hole.ThreadDepth.Value = threadDepth;
        p.UpdateObject(hole);
    }
}
