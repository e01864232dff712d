/*
 * Collects static operations on HoleInfo lists. One method derives a separate threaded-hole
 * HoleInfo from a single through hole and a thread depth. Every other public method returns void
 * and takes the list itself, plus a radius range, a PlanInfo plane or a maximum distance to that
 * plane where needed, so any result reaches callers through the list they pass in rather than
 * through a return value. The private predicates compare two holes, or a hole against a group of
 * holes.
 */
using System.Windows.Xaml.Models;
using PlanInfo = CatiaInterop.Shared.Models.PlanInfo;

namespace System.Windows.Xaml.Service
{
    public static class HoleInfoService
    {
        /// <summary>
        /// 通孔复制螺纹孔信息并延长深度为给定数值
        /// </summary>
        /// <param name="hole">源通孔信息</param>
        /// <param name="threadDepth">螺纹深度(mm)</param>
        /// <returns>新创建的螺纹孔信息（副本）</returns>
        public static HoleInfo? GetThreadHoleInfoByOneThroughHole(HoleInfo hole, double threadDepth)
        {
            return null;
        }

        /// <summary>去除STP里出现的同一个孔特征的全直径孔和半直径孔</summary>
        /// <param name="holeInfos">孔信息列表(会被原地修改)</param>
        public static void RemoveStpSameHoleForFullHalfHole(List<HoleInfo> holeInfos)
        {
        }

        /// <summary>将孔组转换为沉头孔(会被原地修改)</summary>
        public static void GetCounterboredInfo(List<HoleInfo> holeInfos)
        {
        }

        /// <summary>判断是否为同心同直径孔组</summary>
        static bool IsConcentricSameDiameter(HoleInfo a, HoleInfo b, double d) => true;

        /// <summary>判断 b 是否被 a 组中的任一孔圆柱面定位</summary>
        static bool IsHoleLocatedByGroup(List<HoleInfo> a, HoleInfo b) => true;

        /// <summary>判断 a 组中的任一孔是否被 b 的圆柱面定位</summary>
        static bool IsGroupLocatedByHole(List<HoleInfo> a, HoleInfo b) => true;

        /// <summary>关联孔（底面被另一个孔的圆柱面定位）</summary>
        static bool IsRelatedHole(HoleInfo a, HoleInfo b) => true;

        /// <summary>
        /// Follows the same void, list-in-place convention as its neighbours but takes only the
        /// list, with no threshold or plane arguments.
        /// </summary>
        public static void GetLongHoleInfo(List<HoleInfo> holeInfos)
        {
        }

        /// <summary>移除半径指定范围外的孔</summary>
        public static void RemoveInvalidRadiusHole(List<HoleInfo> holeInfos, double min, double max)
        {
        }

        /// <summary>移除误测孔</summary>
        public static void RemoveInvalidLengthHole(List<HoleInfo> holeInfos)
        {
        }

        /// <summary>移除不垂直于指定平面的孔</summary>
        public static void RemoveHoleNotVerticalToTargetPlan(List<HoleInfo> holeInfos, PlanInfo? targetPlanInfo)
        {
        }

        /// <summary>移除不在指定平面上的孔</summary>
        public static void RemoveHolesNotOnPlan(List<HoleInfo> holeInfos, PlanInfo? targetPlanInfo, double maxDisToPlan)
        {
        }
    }
}
