namespace CatiaInterop.Shared.Helpers;

using System;
using System.IO;
using INFITF;
using OpenCvSharp;

/// <summary>
/// Viewer, viewpoint and window helpers the capture code calls, built on CATIA's own members.
/// A viewpoint's parent is its viewer.
/// </summary>
public static class CatiaViewerEx
{
    extension(Viewer viewer)
    {
        /// <summary>
        /// The viewpoint of a 3D viewer; throws for a 2D viewer.
        /// </summary>
        public Viewpoint3D Viewpoint3D => ((Viewer3D)viewer).Viewpoint3D;

        /// <summary>
        /// Captures the viewer into a file. CATIA captures no PNG, so "png" is captured as BMP
        /// beside the target and converted.
        /// </summary>
        public void ExportData(string path, string format)
        {
            if (!format.Equals("png", StringComparison.OrdinalIgnoreCase))
            {
                viewer.CaptureToFile(Enum.Parse<CatCaptureFormat>("catCaptureFormat" + format, true), path);
                return;
            }

            var bmpPath = Path.ChangeExtension(path, ".bmp");
            viewer.CaptureToFile(CatCaptureFormat.catCaptureFormatBMP, bmpPath);
            if (!File.Exists(bmpPath)) return;
            using (var image = Cv2.ImRead(bmpPath))
            {
                if (!image.Empty()) Cv2.ImWrite(path, image);
            }

            File.Delete(bmpPath);
        }
    }

    extension(INFITF.Window window)
    {
        public void Repaint() => window.ActiveViewer.Update();
    }

    extension(Viewpoint3D viewpoint)
    {
        public void PutUp(object[] up) => viewpoint.PutUpDirection(up);

        public void PutDirection(object[] sight) => viewpoint.PutSightDirection(sight);

        public void FitAll() => ((Viewer)viewpoint.Parent).Reframe();

        /// <summary>
        /// Reframes on one object: selects it in the active document and runs "Reframe On".
        /// </summary>
        public void ZoomOnObject(AnyObject target)
        {
            var app = viewpoint.Application;
            var selection = app.ActiveDocument.Selection;
            selection.Clear();
            selection.Add(target);
            app.StartCommand("Reframe On");
            selection.Clear();
        }

        /// <summary>
        /// The viewer's background colour, three components as CATIA takes them.
        /// </summary>
        public object[] Background3DColor
        {
            get
            {
                var color = new object[3];
                ((Viewer)viewpoint.Parent).GetBackgroundColor(ref color);
                return color;
            }
            set => ((Viewer)viewpoint.Parent).PutBackgroundColor(value);
        }
    }
}
