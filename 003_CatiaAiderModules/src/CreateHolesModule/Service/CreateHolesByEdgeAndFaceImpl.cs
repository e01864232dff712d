using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Xaml.Models;
using HolePairs;
using HoleTypes;
using INFITF;
using MECMOD;

#pragma warning disable 714, 168, 612, 618, 465
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    /// <summary>
    /// 根据边线和面创建孔
    /// </summary>
    public static class CreateHolesByEdgeAndFaceImpl
    {
        private static readonly string[] holeTexts;

        internal static void ProcessHoleSet(string holeType, IHoleSetContext context)
        {
        }
        /// <summary>
        /// Row and column counts with their spacings describe a grid. Omitting isMirrored gives the
        /// unmirrored layout.
        /// </summary>
        private static PARTITF.Hole CreateHole(IHoleSetContext context, double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, PARTITF.Hole refHole, bool isMirrored = false)
        {
            return null;
        }
        /// <summary>
        /// kind, pattern and target default to null, so a call without them passes no hole kind,
        /// pattern model or target reference.
        /// </summary>
        private static PARTITF.Hole CreateHoleWithPattern(IHoleSetContext vm, double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, PARTITF.Hole refHole, bool isMirrored = false, HoleKind? kind = null, System.Windows.Xaml.Models.RectPatternModel pattern = null, INFITF.Reference target = null)
        {
            return null;
        }

        /// <summary>
        /// Keyed by body name; a Dictionary keeps each name only once.
        /// </summary>
        private static Dictionary<string, Body> GetBodyMap(MECMOD.Part part)
        {
            return null;
        }

        private static Dictionary<string, Body> GetAllBodies(MECMOD.Part part)
        {
            return null;
        }

        private static Body FindBody(MECMOD.Body parent, string name)
        {
            return null;
        }

        private static HoleKind GetHoleKind(bool isThreaded, ref CreateHolesByEdgeAndFaceImpl.HoleSetState state)
        {
            return default(HoleKind);
        }

        private static double GetHoleDiameter(HoleKind kind, ref CreateHolesByEdgeAndFaceImpl.HoleSetState state)
        {
            return 0;
        }

        /// <summary>
        /// Optional with DefaultParameterValue(false) acts like "= false". state and placement are
        /// ref so updates reach the caller's structs.
        /// </summary>
        private static HolePair CreateHolePair(double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, HolePair refHole, [Optional][DefaultParameterValue(false)] bool isMirrored, ref HoleSetState state, ref PlacementInfo placement)
        {
            return null;
        }
        /// <summary>
        /// Value type, so helpers take it by ref; without ref their changes would land in a copy
        /// and never reach the caller.
        /// </summary>
        private struct HoleSetState
        {
            public IHoleSetContext Context;
            /// <summary>
            /// A new HoleSetState starts with IsReady false.
            /// </summary>
            public bool IsReady;
        }
        private struct PlacementInfo
        {
            public RectPatternModel Pattern;
            public Reference Target;
        }
    }
}
