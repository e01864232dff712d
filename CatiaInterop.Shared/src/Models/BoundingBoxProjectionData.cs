/*
 * Captures CATIA's active 3D viewpoint as data for projecting model points to viewer pixels. The
 * data holds the viewer size, a look-at matrix built from the origin, sight and up directions, and
 * a pixels-per-model-unit scale. GetViewerProjectionData reads these through COM from the
 * application's active window. The alias properties expose the same stored values under
 * projection-oriented names.
 */
namespace CatiaInterop.Shared.Models;

using System;
using System.Numerics;
using INFITF;
using MECMOD;

public readonly struct BoundingBoxProjectionData
{
    public readonly double ViewerW;

    public readonly double ViewerH;

    public readonly Matrix4x4 MatrixToEye;

    public readonly double ScaleOfUnitToViewer;

    public readonly Vector3 Origin;

    public readonly Vector3 Sight;

    public readonly Vector3 Up;

    public Matrix4x4 ModelViewMatrix => MatrixToEye;

    public double PerspectiveSceneRatio => ScaleOfUnitToViewer;

    public double ImageWidth => ViewerW;

    public double ImageHeight => ViewerH;

    /// <summary>
    /// The viewpoint's focus distance: at that depth one model unit is PerspectiveSceneRatio pixels.
    /// </summary>
    public double ViewportPerspectiveFB { get; init; }

    public BoundingBoxProjectionData(double viewerW, double viewerH, Matrix4x4 matrixToEye, double scaleOfUnitToViewer, Vector3 origin, Vector3 sight, Vector3 up)
    {
        ViewerW = viewerW;
        ViewerH = viewerH;
        MatrixToEye = matrixToEye;
        ScaleOfUnitToViewer = scaleOfUnitToViewer;
        Origin = origin;
        Sight = sight;
        Up = up;
    }

    public static BoundingBoxProjectionData GetViewerProjectionData(Application catApp)
    {
        var activeWindow = catApp.ActiveWindow;
        if (activeWindow == null)
        {
            throw new ArgumentNullException(nameof(catApp), "无效的CATIA实例");
        }

        // Only a Viewer3D has a Viewpoint3D, so a 2D or other viewer is rejected here.
        if (activeWindow.ActiveViewer is not Viewer3D activeViewer)
        {
            throw new ArgumentNullException("未找到可用视图");
        }

        var viewpoint = activeViewer.Viewpoint3D;

        // Each COM getter fills a three-element object array by ref, and each element is then
        // converted to double.
        var origin = new object[3];
        viewpoint.GetOrigin(ref origin);
        var sight = new object[3];
        viewpoint.GetSightDirection(ref sight);
        var up = new object[3];
        viewpoint.GetUpDirection(ref up);

        var originVector = Array.ConvertAll<object, double>(origin, Convert.ToDouble).ToVector3f();
        var sightVector = Array.ConvertAll<object, double>(sight, Convert.ToDouble).ToVector3f();
        var upVector = Array.ConvertAll<object, double>(up, Convert.ToDouble).ToVector3f();

        // 由视点位置、视线方向和上方向构造到视点坐标系的矩阵
        var matrixProjectToEye = Matrix4x4.CreateLookAt(originVector, originVector + sightVector, upVector);

        // 根据视场角和焦距计算单位长度到视图的比例
        var visibleHeight = 2 * viewpoint.FocusDistance * Math.Tan(viewpoint.FieldOfView * Math.PI / 180);
        // The scale is viewer height over the model height visible at the focus distance. For
        // example, Height 800, FocusDistance 1000 and FieldOfView 20 give tan(0.349)≈0.364, a
        // visible height of about 728, and about 1.10 pixels per unit.
        var unitToEyeScale = activeViewer.Height / visibleHeight;

        // FocusDistance is stored as the depth at which that pixels-per-unit scale holds.
        return new(activeViewer.Width, activeViewer.Height, matrixProjectToEye, unitToEyeScale, originVector, sightVector, upVector)
        {
            ViewportPerspectiveFB = viewpoint.FocusDistance
        };
    }
}
