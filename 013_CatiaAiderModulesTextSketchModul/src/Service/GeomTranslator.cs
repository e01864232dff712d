using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    public static class GeomTranslator
    {
        /// <summary>
        /// An explicit static constructor, even an empty one, keeps the type from being marked
        /// beforefieldinit, so type initialization runs exactly at first access.
        /// </summary>
        static GeomTranslator()
        {
        }
        /// <summary>
        /// NoInlining keeps these members out of JIT inlining, so each one shows as its own frame
        /// in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetLinePointsWithSmooth(List<IGeomElement> geomElements, int numPointsPerCBS)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetLinePoints(List<IGeomElement> geomElements, int numPointsPerCBS)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> GetGeomElements(PathGeometry pathGeometry, double offset)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ElementsMatch(IGeomElement a, IGeomElement b)
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool ElementsTouch(IGeomElement a, IGeomElement b)
        {
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetRightBound(List<IGeomElement> figure)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ScaleToMatchTargetSize(double targetSizeMM, List<IGeomElement> elementsToScale)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetFigureHeight(List<IGeomElement> a)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> FinalizeExact(List<IGeomElement> geometryToFinalize, double offset, int numPointsPerCBS)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IGeomElement> FinalizeWithSmoothing(List<IGeomElement> geometryToFinalize, double offset, int numPointsPerCBS)
        {
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ScaleToMatchTargetSize(double targetSizeMM, List<IGeomElement> exemplar, List<IGeomElement> elementsToScale)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double GetFigureSize(List<IGeomElement> a)
        {
            return 0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetLeftBound(List<IGeomElement> figure)
        {
            return 0;
        }

        /// <summary>
        /// Passed by ref so the callee can swap in a new list. Other references to the old list do
        /// not see that change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void RemoveDuplicates(ref List<IGeomElement> a)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool PointsEqual(Point[] a, Point[] b)
        {
            return true;
        }
    }
}
