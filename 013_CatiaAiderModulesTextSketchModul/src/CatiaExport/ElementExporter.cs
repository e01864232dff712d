using System.Windows;
using MECMOD;
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;

namespace CatiaExport
{
    /// <summary>
    /// Writes model geometry into a CATIA sketch through its Factory2D. That factory comes from
    /// Sketch.OpenEdition, so these calls belong between OpenEdition and CloseEdition.
    /// </summary>
    internal static class ElementExporter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddElement(CatiaAider.Modules.TextSketchModule.Models.IGeomElement a, MECMOD.Factory2D b)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddPolyLine(CatiaAider.Modules.TextSketchModule.Models.PolyLine a, MECMOD.Factory2D b)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddSpline(CatiaAider.Modules.TextSketchModule.Models.Spline a, MECMOD.Factory2D b)
        {
        }
    }
}
