/*
 * Screenshot helpers for the active CATIA viewer. GetViewerMatrix reads the viewer size, the
 * pixel-to-unit factor, three ScreenToPlane probes and the 3D viewpoint matrix. WorldToScreen uses
 * exactly those outputs to place a model point in viewer pixels. Capture exports the viewer to a
 * PNG with retries. SetupCaptureEnvironment and TeardownCaptureEnvironment form a pair: setup
 * hands back the previous background colour and window layout, and teardown must receive those
 * same values to put them back.
 */
using INFITF;
using System;
using System.IO;
using System.Threading;

namespace CatiaInterop.Shared.Helpers
{
    public static partial class CatiaScreenshotHelper
    {
        public static void GetViewerMatrix(INFITF.Application catApp,
            out double viewerW, out double viewerH,
            out double scaleOfUnitToViewer,
            out System.Numerics.Vector3 origin,
            out System.Numerics.Vector3 sight,
            out System.Numerics.Vector3 up,
            out System.Numerics.Matrix4x4 matrixToEye)
        {
            // Every output starts at zero, so a step that fails or finds no window or viewer
            // leaves a defined zero value; all later work is inside the outer catch, so the method
            // does not throw.
            viewerW = viewerH = scaleOfUnitToViewer = 0;
            origin = sight = up = new System.Numerics.Vector3();
            matrixToEye = new System.Numerics.Matrix4x4();

            try
            {
                object winObj = catApp.ActiveWindow;
                // The window is accessed late-bound through dynamic, so a missing member fails
                // only at run time and is absorbed by the catch blocks.
                dynamic currentWindow = winObj as dynamic;
                if (currentWindow != null)
                {
                    dynamic activeViewer = currentWindow.ActiveViewer;
                    if (activeViewer != null)
                    {
                        viewerW = activeViewer.Width;
                        viewerH = activeViewer.Height;
                        scaleOfUnitToViewer = activeViewer.Pixel2Unit;
                        try
                        {
                            // Each ScreenToPlane probe has its own try, so one failed probe leaves
                            // only that vector at zero while the other probes and the matrix are
                            // still read.
                            object spO = activeViewer.ScreenToPlane(0, 0);
                            origin = ExtractVector3FromDouble((double[])spO);
                        }
                        catch { }

                        try
                        {
                            object spS = activeViewer.ScreenToPlane(0, -viewerW);
                            sight = ExtractVector3FromDouble((double[])spS);
                        }
                        catch { }

                        try
                        {
                            object spU = activeViewer.ScreenToPlane(viewerH, 0);
                            up = ExtractVector3FromDouble((double[])spU);
                        }
                        catch { }

                        try
                        {
                            double[] mArr = (double[])activeViewer.Viewpoint3D.GetDoubleMatrix();
                            if (mArr != null && mArr.Length >= 16)
                            {
                                // The 16 doubles are placed so that Vector3.Transform computes X
                                // as mArr[0..2] dotted with the point plus mArr[12], Y from
                                // mArr[3..5] plus mArr[13], and Z from mArr[6..8] plus mArr[14].
                                // Fewer than 16 values keep the zero matrix.
                                matrixToEye = new System.Numerics.Matrix4x4(
                                    (float)mArr[0], (float)mArr[3], (float)mArr[6], (float)mArr[9],
                                    (float)mArr[1], (float)mArr[4], (float)mArr[7], (float)mArr[10],
                                    (float)mArr[2], (float)mArr[5], (float)mArr[8], (float)mArr[11],
                                    (float)mArr[12], (float)mArr[13], (float)mArr[14], (float)mArr[15]
                                );
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Projects worldPt onto the line through origin along origin minus sight, transforms that
        /// point with matrixToEye, scales it by scaleOfUnitToViewer, and subtracts the result from
        /// the viewer centre.
        /// </summary>
        public static (float screenX, float screenY) WorldToScreen(
            System.Numerics.Vector3 worldPt,
            System.Numerics.Vector3 origin,
            System.Numerics.Vector3 sight,
            double scaleOfUnitToViewer,
            System.Numerics.Matrix4x4 matrixToEye,
            double viewerW,
            double viewerH)
        {
            System.Numerics.Vector3 rayDir = origin - sight;
            System.Numerics.Vector3 diff = worldPt - origin;
            // When origin and sight nearly coincide (squared length under 1e-7), t is 0 and every
            // point maps to origin itself.
            float t = rayDir.LengthSquared() < 0.0000001f ? 0 : System.Numerics.Vector3.Dot(diff, rayDir) / rayDir.LengthSquared();
            System.Numerics.Vector3 projectedPt = origin + t * rayDir;

            System.Numerics.Vector3 screenOffset = (float)scaleOfUnitToViewer * System.Numerics.Vector3.Transform(projectedPt, matrixToEye);
            // Example: viewerW 800, viewerH 600 and a scaled offset of (100, -50) give (300, 350).
            float sx = (float)(viewerW / 2.0 - screenOffset.X);
            float sy = (float)(viewerH / 2.0 - screenOffset.Y);
            return (sx, sy);
        }

        /// <summary>
        /// 截取当前CATIA视图并保存为指定名称和路径的图片
        /// </summary>
        /// <param name="catApp">CATIA应用实例</param>
        /// <param name="folder">保存文件夹路径</param>
        /// <param name="fileName">完整文件名（包含.png后缀）</param>
        /// <param name="sleepMs">等待视图刷新时间（毫秒）</param>
        /// <returns>保存的完整路径</returns>
        public static string Capture(INFITF.Application catApp, string folder, string fileName, int sleepMs = 150, Action actionBeforeScreenshot = null)
        {
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            // The returned path is absolute, with backslashes replaced by forward slashes before
            // export.
            string outPath = Path.GetFullPath(Path.Combine(folder, fileName)).Replace("\\", "/");

            catApp.Interactive = true;
            if (sleepMs > 0) Thread.Sleep(sleepMs);

            // Allows up to five attempts. Each attempt reruns the optional action, waits 500 ms,
            // exports, and checks that the file exists with nonzero length. The fifth failure
            // rethrows the last exception to the caller.
            const int MaxCaptureAttempts = 5;
            int attempt = 0;
            while (true)
            {
                try
                {
                    if (actionBeforeScreenshot != null)
                    {
                        actionBeforeScreenshot();
                        Thread.Sleep(500);
                    }
                    catApp.ActiveWindow.ActiveViewer.ExportData(outPath, "png");
                    if (!File.Exists(outPath) || new FileInfo(outPath).Length == 0)
                    {
                        throw new Exception($"[TryCatch] ActiveWindow.ActiveViewer.ExportData(outPath, \"png\")-{outPath}");
                    }
                    break;
                }
                catch (Exception)
                {
                    if (++attempt >= MaxCaptureAttempts) throw;
                }
            }

            return outPath;
        }

        /// <summary>
        /// Hands back the prior background colour (null if it could not be read), the window, and
        /// its prior layout. The window is null when the active window is not a SpecsAndGeomWindow.
        /// TeardownCaptureEnvironment uses these values to restore the state.
        /// </summary>
        public static void SetupCaptureEnvironment(INFITF.Application catApp, out object[] origBgColor, out SpecsAndGeomWindow specWin, out CatSpecsAndGeomWindowLayout origLayout)
        {
            origBgColor = null;
            specWin = null;
            origLayout = default;

            try
            {
                dynamic vP = catApp.ActiveWindow.ActiveViewer.Viewpoint3D;
                if (vP != null)
                {
                    origBgColor = (object[])vP.Background3DColor;
                    // The background is overwritten only after its old value has been saved.
                    vP.Background3DColor = new object[3] { 255.0, 255.0, 255.0 };
                }
            }
            catch { }

            try
            {
                specWin = catApp.ActiveWindow as SpecsAndGeomWindow;
                if (specWin != null)
                {
                    origLayout = specWin.Layout;
                    specWin.Layout = CatSpecsAndGeomWindowLayout.catWindowSpecsAndGeom;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Restores only what setup managed to save: a null colour or null window skips that step,
        /// and each step swallows its own failure.
        /// </summary>
        public static void TeardownCaptureEnvironment(INFITF.Application catApp, object[] origBgColor, SpecsAndGeomWindow specWin, CatSpecsAndGeomWindowLayout origLayout)
        {
            try
            {
                if (origBgColor != null)
                {
                    catApp.ActiveWindow.ActiveViewer.Viewpoint3D.Background3DColor = origBgColor;
                }
            }
            catch { }

            try
            {
                if (specWin != null)
                {
                    specWin.Layout = origLayout;
                }
            }
            catch

            {
            }
        }
    }
}
