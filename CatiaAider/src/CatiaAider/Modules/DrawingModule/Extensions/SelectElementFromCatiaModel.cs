using CatiaInterop.Shared;
using INFITF;

// Namespaces the drawing files import and use nothing from.
namespace CatiaInterop.Base { }
namespace System.Windows.Xaml.Shared.Extensions { }

namespace CatiaAider.Modules.DrawingModule.Extensions
{
    /// <summary>The selection and 3D viewer of the connected CATIA.</summary>
    public static class SelectElementFromCatiaModel
    {
        /// <summary>Empties the active document's selection; nothing without one.</summary>
        public static void ClearSelection() => CatiaApp.Application?.ActiveDocument?.Selection.Clear();

        /// <summary>The 3D viewer of the active window.</summary>
        public static Viewer3D Viewer => CatiaApp.Application?.ActiveWindow?.ActiveViewer as Viewer3D;
    }

    public enum CatVpProjectionMode
    {
        catVpProjectionModePerspective,
        catVpProjectionModeOrthogonal
    }

    /// <summary>The viewpoint's projection, named as the drawing code names it (CATIA's ProjectionMode).</summary>
    public static class ViewpointExtensions
    {
        public static CatVpProjectionMode GetProjectionType(this Viewpoint3D viewpoint) =>
            viewpoint.ProjectionMode == CatProjectionMode.catProjectionCylindric
                ? CatVpProjectionMode.catVpProjectionModeOrthogonal
                : CatVpProjectionMode.catVpProjectionModePerspective;

        public static void SetProjectionType(this Viewpoint3D viewpoint, CatVpProjectionMode mode) =>
            viewpoint.ProjectionMode = mode == CatVpProjectionMode.catVpProjectionModeOrthogonal
                ? CatProjectionMode.catProjectionCylindric
                : CatProjectionMode.catProjectionConic;
    }
}
