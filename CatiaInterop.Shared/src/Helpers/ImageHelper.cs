/*
 * Post-processes viewer screenshots with OpenCV. Pixels at or below 230 in grayscale count as
 * shape, and the external contours found this way are filtered by IsValidContour. CropMainShape
 * crops to their union plus a small margin after a second contour pass. ResizeWithWhiteBorder fits
 * the crop into a centred 256×256 white canvas and returns the scale and offsets that map crop
 * coordinates into it. DrawDimensionLabels separately draws green X, Y and Z dimension lines,
 * double arrows and distance text onto an existing image and overwrites the file.
 * ContourExtractionResult owns the loaded image; CropResult carries the crop rectangle.
 */
using CatiaInterop.Shared.Models;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CatiaInterop.Shared.Helpers
{
    /// <summary>
    /// 图像处理工具类：裁切、缩放、轮廓过滤、尺寸标记绘制
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 裁切图像边缘白边并缩放（兼容旧调用）
        /// </summary>
        public static void CropAndResizeImage(string inputPath, string croppedImgPath, string contourImgPath)
        {
            // Discards the crop rectangle, scale and offsets and always resizes, so croppedImgPath
            // ends up holding the 256×256 image.
            CropAndResizeImage(inputPath, croppedImgPath, contourImgPath,
                out var cropRect, out double scale, out int offsetX, out int offsetY, isNeedResize : true);
        }

        /// <summary>
        /// 裁切图像边缘白边并缩放（返回裁切矩形和缩放参数）
        /// </summary>
        public static void CropAndResizeImage(string inputPath, string croppedImgPath, string contourImgPath,
            out (int x, int y, int width, int height) cropRect, out double scale, out int offsetX, out int offsetY, bool isNeedResize = true)
        {
            // isNeedResize also serves as needCroppedMat, so a cropped Mat is produced only when
            // it will be resized. CropMainShape has already written the unresized crop to
            // croppedImgPath, and the resize step then overwrites it.
            var crop = CropMainShape(inputPath, out Mat croppedMat, contourImgPath, croppedImgPath, isNeedResize);
            cropRect = crop.CropRect;

            // With resizing, a crop-space point (x, y) lands at (x·scale + offsetX, y·scale +
            // offsetY) in the saved image; without it, scale is 1 and both offsets are 0.
            if (isNeedResize)
            {
                // 缩放并补白边
                ResizeWithWhiteBorder(croppedMat, croppedImgPath, out scale, out offsetX, out offsetY);
            }
            else
            {
                scale = 1.0;
                offsetX = 0;
                offsetY = 0;
            }
        }

        /// <summary>
        /// 裁切图像白边并返回裁切矩形
        /// </summary>
        public static CropResult CropMainShape(string inputPath,
            out Mat croppedMat,
            string contourImgPath = null,
            string croppedImgPath = null,
            bool needCroppedMat = false)
        {
            var extraction = LoadAndFindValidContours(inputPath);
            // The using declaration disposes the loaded image when this method returns; everything
            // below works on clones of it.
            using var source = extraction.Source;
            var validContours = extraction.ValidContours;
            const int ThreshValue = 230;
            const int MinMargin = 2;

            // 绘制所有3D形体真实边界轮廓（亮绿细线）
            using var contourVis = source.Clone();
            // The debug image draws every external contour with at least 10 points, valid or not,
            // so it can show edges that the crop ignores.
            if (contourImgPath != null)
            {
                using var sourceGray = source.CvtColor(ColorConversionCodes.BGR2GRAY);
                using var sourceBinary = sourceGray.Threshold(ThreshValue, 255, ThresholdTypes.BinaryInv);
                var allExternalContours = sourceBinary.FindContoursAsArray(
                    RetrievalModes.External, ContourApproximationModes.ApproxSimple);

                foreach (var cnt in allExternalContours)
                {
                    if (cnt.Length < 10) continue;
                    Cv2.DrawContours(contourVis, new[] { cnt }, -1, new Scalar(0, 255, 0), 2);
                }
                Cv2.ImWrite(contourImgPath, contourVis);
            }

            // 计算3D形体边界框
            int minX = source.Width, minY = source.Height, maxX = 0, maxY = 0;
            // The first bounds are the union of the valid contours' boxes, with maxX and maxY one
            // past the last covered pixel.
            bool hasShape = false;
            foreach (var contour in validContours)
            {
                var bound = Cv2.BoundingRect(contour);
                minX = Math.Min(minX, bound.X);
                minY = Math.Min(minY, bound.Y);
                maxX = Math.Max(maxX, bound.X + bound.Width);
                maxY = Math.Max(maxY, bound.Y + bound.Height);
                hasShape = true;
            }

            // 复制原图
            Mat workMat = source.Clone();

            // 如果没有找到有效3D形体（背景不干净），则从四边开始向内扫描纯白背景边界
            if (!hasShape)
            {
                // Fallback when no contour passes the filter: the bounds shrink inward from each
                // edge while a row or column samples as white.
                minX = 0;
                maxX = workMat.Width - 1;
                minY = 0;
                maxY = workMat.Height - 1;

                bool CheckRowIsWhite(int y)
                {
                    // Only every second pixel is sampled. A pixel counts as white when all three
                    // channels are at least 200, a looser test than the 230 threshold used for
                    // contours.
                    for (int x = 0; x < source.Width; x += 2)
                    {
                        var pixel = source.Get<Vec3b>(y, x);
                        if (pixel.Item0 < 200 || pixel.Item1 < 200 || pixel.Item2 < 200) return false;
                    }
                    return true;
                }

                bool CheckColIsWhite(int x)
                {
                    for (int y = 0; y < source.Height; y += 2)
                    {
                        var pixel = source.Get<Vec3b>(y, x);
                        if (pixel.Item0 < 200 || pixel.Item1 < 200 || pixel.Item2 < 200) return false;
                    }
                    return true;
                }

                while (minY < source.Height && CheckRowIsWhite(minY)) minY++;
                while (maxY >= 0 && CheckRowIsWhite(maxY)) maxY--;
                while (minX < source.Width && CheckColIsWhite(minX)) minX++;
                while (maxX >= 0 && CheckColIsWhite(maxX)) maxX--;

                // 安全确保无溢出
                if (minY >= maxY) { minY = 0; maxY = workMat.Height - 1; }
                // As with rows, column bounds that cross, as on an all-white image, fall back to
                // the full width.
                if (minX >= maxX) { minX = 0; maxX = workMat.Width - 1; }
            }

            // 非3D形体区域全部涂白（消除图注干扰）
            bool[] outsideMask = new bool[validContours.Count];
            for (int i = 0; i < validContours.Count; i++)
            {
                outsideMask[i] = Cv2.BoundingRect(validContours[i]).X > maxX ||
                                 Cv2.BoundingRect(validContours[i]).X + Cv2.BoundingRect(validContours[i]).Width < minX ||
                                 Cv2.BoundingRect(validContours[i]).Y > maxY ||
                                 Cv2.BoundingRect(validContours[i]).Y + Cv2.BoundingRect(validContours[i]).Height < minY;
            }
            var filteredContours = validContours.Where((_, i) => outsideMask[i]).ToList();
            if (filteredContours.Any())
                Cv2.DrawContours(workMat, filteredContours, -1, new Scalar(255, 255, 255), -1);

            // 再次计算内部毗邻边界轮廓
            using var workGray = workMat.CvtColor(ColorConversionCodes.BGR2GRAY);
            // The second pass re-thresholds the working copy and applies the same contour filter
            // again, then drops boxes under 3 pixels wide or high.
            using var workBinary = workGray.Threshold(ThreshValue, 255, ThresholdTypes.BinaryInv);
            var contoursInner = workBinary.FindContoursAsArray(
                RetrievalModes.External, ContourApproximationModes.ApproxSimple);
            var filteredContoursInner = FilterOutCoordinateSystem(contoursInner.ToList(), new Size(workMat.Width, workMat.Height));
            int minXInner = workMat.Width, minYInner = workMat.Height, maxXInner = 0, maxYInner = 0;
            bool isGotMargin = false;
            foreach (var contour in filteredContoursInner)
            {
                var bound = Cv2.BoundingRect(contour);
                if (bound.Width < 3 || bound.Height < 3) continue;
                minXInner = Math.Min(minXInner, bound.X);
                minYInner = Math.Min(minYInner, bound.Y);
                maxXInner = Math.Max(maxXInner, bound.X + bound.Width);
                maxYInner = Math.Max(maxYInner, bound.Y + bound.Height);
                isGotMargin = true;
            }

            // Only when the second pass finds something are the bounds replaced, widened by
            // MinMargin and clamped to the last pixel index. Example: a single box at X 100 with
            // width 50 gives maxXInner 150, so minX 98, maxX 152 and cropW 55.
            if (isGotMargin)
            {
                minX = Math.Max(0, minXInner - MinMargin);
                minY = Math.Max(0, minYInner - MinMargin);
                maxX = Math.Min(workMat.Width - 1, maxXInner + MinMargin);
                maxY = Math.Min(workMat.Height - 1, maxYInner + MinMargin);
            }

            int cropW = maxX - minX + 1;
            int cropH = maxY - minY + 1;
            var cropRect = new Rect(minX, minY, cropW, cropH);

            if (croppedImgPath != null)
            {
                // This ROI shares workMat's pixels and is written to disk immediately.
                using var cropped = new Mat(workMat, cropRect);
                Cv2.ImWrite(croppedImgPath, cropped);
            }

            // croppedMat is also an ROI view over workMat's pixels; it is null unless requested,
            // and the caller owns it.
            croppedMat = needCroppedMat ? new Mat(workMat, cropRect) : null;

            return new CropResult { CropRect = (minX, minY, cropW, cropH), HasValidContours = true };
        }

        /// <summary>
        /// 过滤掉坐标系轴线、刻度轴线等指示线段，排除装配体整体超大包围盒
        /// </summary>
        public static List<Point[]> FilterOutCoordinateSystem(List<Point[]> contours, Size imageSize)
        {
            // Keeps, in input order, the contours that IsValidContour accepts; an empty input
            // gives an empty result.
            var validContours = new List<Point[]>();
            int width = imageSize.Width;
            int height = imageSize.Height;
            double maxContourLengthThreshold = Math.Sqrt(width * width + height * height) * 
               0.9;

            foreach (var contour in contours)
            {
                if (IsValidContour(contour, imageSize, maxContourLengthThreshold))
                    validContours.Add(contour);
            }

            return validContours;
        }

        /// <summary>
        /// 加载 PNG，提取并校验有效轮廓
        /// </summary>
        public static ContourExtractionResult LoadAndFindValidContours(string inputPath)
        {
            // Loads the image as 3-channel BGR, so PNG alpha is dropped. The inverted threshold
            // turns gray values above 230 into background (0) and everything else into foreground
            // (255).
            var source = Cv2.ImRead(inputPath, ImreadModes.Color);
            int staticFilterThreshold = 230;
            var gray = new Mat();
            var binary = new Mat();
            Cv2.CvtColor(source, gray, ColorConversionCodes.BGR2GRAY);
            Cv2.Threshold(gray, binary, staticFilterThreshold, 255, ThresholdTypes.BinaryInv);

            var contours = binary.FindContoursAsArray(
                RetrievalModes.External, ContourApproximationModes.ApproxSimple);

            var imageSize = new Size(source.Width, source.Height);
            var validContours = FilterValidContours(contours, imageSize);

            // Source passes to the caller, who must dispose it, directly or through
            // ContourExtractionResult.Dispose; Hierarchy is always an empty array.
            return new ContourExtractionResult
            {
                Source = source,
                ValidContours = validContours,
                Hierarchy = new HierarchyIndex[0] // 保持兼容
            };
        }

        /// <summary>
        /// 调整大小并加白边
        /// </summary>
        public static void ResizeWithWhiteBorder(Mat src, string outputPath,
            out double scale, out int offsetX, out int offsetY)
        {
            // The crop is scaled up or down so its longer side becomes 256, then centred. Example:
            // 512×256 gives scale 0.5, a 256×128 image, offsetX 0 and offsetY 64; a 100×50 crop is
            // enlarged by 2.56.
            double targetSize = 256.0;
            int border = 0;
            int maxSize = (int)(targetSize - border * 2);

            double scaleX = (double)maxSize / src.Width;
            double scaleY = (double)maxSize / src.Height;
            scale = Math.Min(scaleX, scaleY);

            int newWidth = (int)Math.Round(src.Width * scale);
            int newHeight = (int)Math.Round(src.Height * scale);

            var resized = new Mat();
            Cv2.Resize(src, resized, new Size(newWidth, newHeight));

            int finalSize = (int)targetSize;
            // The canvas takes the source's type and starts white, so the bands around the scaled
            // crop stay white.
            var finalImg = new Mat(finalSize, finalSize, src.Type(), Scalar.White);

            offsetX = (finalSize - newWidth) / 2;
            offsetY = (finalSize - newHeight) / 2;
            resized.CopyTo(new Mat(finalImg, new OpenCvSharp.Range(offsetY, offsetY + newHeight),
                                             new OpenCvSharp.Range(offsetX, offsetX + newWidth)));

            Cv2.ImWrite(outputPath, finalImg);

            resized.Dispose();
            finalImg.Dispose();
        }

        /// <summary>
        /// 在图片上绘制三轴尺寸引线及数值标注（亮绿加粗）
        /// </summary>
        public static void DrawDimensionLabels(string imagePath, IEnumerable<AxisDimensionInfo> axisInfos,
            double fontScale = 1.2, int borderPadding = 5)
        {
            // Nothing is drawn or written when there are no infos, the file is missing, or the
            // image cannot be decoded.
            if (axisInfos == null || !axisInfos.Any() || !File.Exists(imagePath)) return;

            var infos = axisInfos.ToList();
            using var src = Cv2.ImRead(imagePath, ImreadModes.Color);
            if (src.Empty()) return;

            int imgW = src.Width;
            int imgH = src.Height;
            var fontFace = HersheyFonts.HersheySimplex;
            int thickness = 2;
            // 使用亮绿色以在白底上凸显
            var lineColor = new Scalar(0, 255, 0);

            // 按轴取出三条尺寸信息
            var t1 = infos.FirstOrDefault(i => i.Axis == "X");
            // Only the first info for each axis is used; a missing axis leaves its variable null,
            // and its line and label are skipped.
            var t2 = infos.FirstOrDefault(i => i.Axis == "Y");
            var t3 = infos.FirstOrDefault(i => i.Axis == "Z");

            // ==========================================
            // 布局比例设定：线条位置默认 60% (0.6)，文本位置默认 50% (0.5)
            // ==========================================
            double percentForLines = 0.6;
            double percentForText = 0.5;

            // Labels default to half the image height. They move up to 20% when the X span is more
            // than 1.2 times wider than tall and a usable Y dimension is not on the left, or when
            // the X span is mostly vertical.
            if (t1 != null && t1.StartPoint.HasValue && t1.EndPoint.HasValue)
            {
                var dx = Math.Abs(t1.StartPoint.Value.X - t1.EndPoint.Value.X);
                var dy = Math.Abs(t1.StartPoint.Value.Y - t1.EndPoint.Value.Y);
                if (dx > dy * 1.2)
                {
                    if (t2 != null && t2.StartPoint.HasValue && t2.EndPoint.HasValue && t2.Side != "left")
                        percentForText = 0.2;
                }
                else if (dy > dx * 1.2)
                {
                    percentForText = 0.2;
                }
            }

            // 用于获取三条尺寸线在图像上的绘制坐标的闭包函数
            (int sx, int sy, int ex, int ey)? GetLinePt(AxisDimensionInfo info)
            {
                // A line needs both end points. The 1.2 ratio decides whether the span is treated
                // as horizontal or vertical, and a near-diagonal span is drawn as horizontal.
                if (info == null || info.StartPoint == null || info.EndPoint == null) return null;

                int sx, sy, ex, ey;
                // 查看X轴或Y轴的真实二维屏幕偏移，反投影较长的作为近似边
                var dx = Math.Abs(info.StartPoint.Value.X - info.EndPoint.Value.X);
                var dy = Math.Abs(info.StartPoint.Value.Y - info.EndPoint.Value.Y);

                if (dx > dy * 1.2)
                {
                    // X轴优势：我们用近似的Y值定出水平位置
                    sy = ey = (int)(percentForLines * imgH);
                    // A horizontal line sits at 60% of the height and takes its x ends from
                    // MapOrInterpolate; the vertical case mirrors this at 60% of the width.
                    sx = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                    ex = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                }
                else if (dy > dx * 1.2)
                {
                    // Y轴优势：我们用近似的X值定出垂直位置
                    sx = ex = (int)(percentForLines * imgW);
                    sy = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                    ey = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                }
                else
                {
                    // 基本均匀的对角上（纯Z厚度或极靠近边沿），作为水平边
                    sy = ey = (int)(percentForLines * imgH);
                    sx = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                    ex = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                }
                // 限定在图像包围盒内
                sx = Math.Clamp(sx, 2, imgW - 2);
                // End coordinates are clamped to stay at least 2 pixels inside the image.
                sy = Math.Clamp(sy, 2, imgH - 2);
                ex = Math.Clamp(ex, 2, imgW - 2);
                ey = Math.Clamp(ey, 2, imgH - 2);
                return (sx, sy, ex, ey);
            }

            // 绘制几何点连线及首尾打点
            void DrawPointToPointLine(AxisDimensionInfo info)
            {
                var pt = GetLinePt(info);
                if (pt == null) return;
                var (sx, sy, ex, ey) = pt.Value;

                // 连线：水平边横跨全图强制视觉拉平闭合（不显示圆点），纵向边保留端点小圆点
                bool isHorizontal = Math.Abs(sy - ey) <= 15;
                // The horizontal and diagonal cases always give equal y values. Those lines, and
                // vertical ones whose ends differ by at most 15 pixels, run from the left edge at
                // sy to the right edge at ey without dots. Any other segment gets a filled dot of
                // radius 6 at each end.
                if (isHorizontal)
                {
                    Cv2.Line(src, new Point(0, sy), new Point(imgW, ey), lineColor, thickness, LineTypes.AntiAlias);
                }
                else
                {
                    Cv2.Line(src, new Point(sx, sy), new Point(ex, ey), lineColor, thickness, LineTypes.AntiAlias);
                    Cv2.Circle(src, sx, sy, 6, lineColor, -1);
                    Cv2.Circle(src, ex, ey, 6, lineColor, -1);
                }
            }

            DrawPointToPointLine(t1);
            DrawPointToPointLine(t2);
            DrawPointToPointLine(t3);

            const int arrowMargin = 60; // 箭头末端距图像边界的位置
            const double menuOffset = 5; // 文本相对锚点的偏移系数

            // 绘制单个尺寸标签（文本长度 = |End - Start| = GeometricDistance）
            void AnnotateSingleDimension(AxisDimensionInfo info)
            {
                if (info == null || info.StartPoint == null || info.EndPoint == null) return;

                // 核心：标签标称长度，统一使用真实3D几何距离
                double distMeasured = info.DistanceToPoint ?? Math.Sqrt(
                    Math.Pow(info.EndPoint.Value.X - info.StartPoint.Value.X, 2) +
                    Math.Pow(info.EndPoint.Value.Y - info.StartPoint.Value.Y, 2) +
                    Math.Pow(info.EndPoint.Value.Z - info.StartPoint.Value.Z, 2)
                );
                // The label prefers DistanceToPoint and otherwise uses the 3D distance between the
                // end points; for example, (0,0,0) to (30,40,0) prints 50.00.
                string distStr = distMeasured.ToString("F2");

                // ==========================================
                // 屏幕动作：操作被标为箭头与标注的直线线段（仅为指示线，代表标称长度，而非真实物理边界）
                // ==========================================
                int sx, sy, ex, ey;
                // X arrows sit at the text height and are clamped 60 pixels inside the left and
                // right edges. Y arrows use the end points' own Y values clamped vertically, with
                // the mapped x left unclamped. Z arrows are fixed at 20% of the width and clamped
                // vertically.
                if (info.Axis == "X")
                {
                    // 水平边：箭头在图像左右边缘之内 arrowMargin，随透视图渐变
                    sx = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint, arrowMargin, isLeftPerspectiveEdge: true);
                    ex = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint, arrowMargin);

                    sx = Math.Clamp(sx, arrowMargin, imgW - arrowMargin);
                    ex = Math.Clamp(ex, arrowMargin, imgW - arrowMargin);

                    sy = ey = (int)(imgH * percentForText);
                }
                else if (info.Axis == "Y")
                {
                    // 右侧或左侧边：Y 坐标直接使用端点的 Y 值。
                    sx = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                    ex = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint);
                    sy = Math.Clamp(info.StartPoint.Value.Y, arrowMargin, imgH - arrowMargin);
                    ey = Math.Clamp(info.EndPoint.Value.Y, arrowMargin, imgH - arrowMargin);
                }
                else // "Z"
                {
                    // 垂直边：固定水平位置与标注对齐，箭头在上下边缘留出 arrowMargin，随透视图渐变
                    sx = ex = (int)(imgW * 0.2);
                    sy = PerspectiveUtils.MapOrInterpolate(info.StartPoint.Value.X, info.StartPoint.Value.Y, info.StartPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint, arrowMargin, isTopPerspectiveEdge: true);
                    ey = PerspectiveUtils.MapOrInterpolate(info.EndPoint.Value.X, info.EndPoint.Value.Y, info.EndPoint.Value.Z, info.GeometricMin, info.GeometricMax, info.IsoStartPoint, info.IsoEndPoint, arrowMargin);

                    // 限制在图像上下边界之内
                    sy = Math.Clamp(sy, arrowMargin, imgH - arrowMargin);
                    ey = Math.Clamp(ey, arrowMargin, imgH - arrowMargin);
                }

                // 绘制双向箭头直线
                Cv2.ArrowedLine(src, new Point(sx, sy), new Point(ex, ey), lineColor, thickness + 1, LineTypes.AntiAlias, 0, 0.08);
                // Drawing the arrow in both directions puts a head on each end, each head 8% of
                // the line length.
                Cv2.ArrowedLine(src, new Point(ex, ey), new Point(sx, sy), lineColor, thickness + 1, LineTypes.AntiAlias, 0, 0.08);

                // ==========================================
                // 文本放置：根据图注位置(info.Side)将文本左对齐起点偏移，不使其与箭头末端重合
                // ==========================================
                double relX = 0.5, relY = 0.5;
                // The text anchor is chosen from the axis and Side as fractions of the image size.
                // For example, an X label with Side "bottom" anchors at the bottom edge, and a Y
                // label on the left anchors at the left edge.
                if (info.Axis == "X")
                {
                    relX = percentForText;
                    relY = info.Side == "bottom" ? 1.0 : (info.Side == "left" && infos.Any(i => i.Axis == "Y" && i.Side != "left") ? 0.9 : 0.1);
                }
                else if (info.Axis == "Y")
                {
                    relX = info.Side == "left" ? 0.0 : 1.0;
                    relY = info.Side == "left" && infos.Any(i => i.Axis == "Z" && i.Side != "left") ? 0.5 : percentForText;
                }
                else // Z
                {
                    relX = info.Side == "left" ? 0.0 : 1.0;
                    relY = info.Side == "left" ? 0.3 : 0.1;
                }

                // Text is measured at the same scale 2.0 and thickness 4 that PutText uses below,
                // so the placement matches what is drawn.
                Size tSize = Cv2.GetTextSize(distStr, fontFace, 2.0, 4, out _);
                const int TextOffset = 19;
                const int PaddingMargin = 60;

                // 1. 计算原图 X 轴水平偏移（左/右）偏移 + 边界安全限位
                int xLeftClamped = (int)(relX * imgW) - (int)menuOffset - tSize.Width - TextOffset;
                int xRightClamped = (int)(relX * imgW) + (int)menuOffset + TextOffset;

                // Text goes left of the anchor unless it would start within 60 pixels of the left
                // edge; then it goes right. Either way it is clamped 60 pixels in from both sides.
                // Example: width 1000, text 200 wide and anchor 500 give 276; anchor 0 gives -224,
                // so the right-hand 24 is used and clamped to 60.
                int x = Math.Clamp(xLeftClamped, PaddingMargin, imgW - tSize.Width - PaddingMargin);
                if ((int)(relX * imgW) - (int)menuOffset - tSize.Width - TextOffset < PaddingMargin)
                    x = Math.Clamp(xRightClamped, PaddingMargin, imgW - tSize.Width - PaddingMargin);

                // 2. 计算原图 Y 轴垂直偏移（上/下）偏移 + 边界安全限位
                int yAboveClamped = (int)(relY * imgH) - tSize.Height - TextOffset;
                int yBelowClamped = (int)(relY * imgH) + tSize.Height + TextOffset;

                // Vertical placement mirrors this: above the anchor by default, below it when that
                // would come too close to the top.
                int y = Math.Clamp(yAboveClamped, PaddingMargin, imgH - tSize.Height - PaddingMargin);
                if ((int)(relY * imgH) - tSize.Height - TextOffset < PaddingMargin)
                    y = Math.Clamp(yBelowClamped, PaddingMargin, imgH - tSize.Height - PaddingMargin);

                // 最终兜底限位
                x = Math.Clamp(x, 15, imgW - tSize.Width - 15);
                y = Math.Clamp(y, 15, imgH - tSize.Height - 15);

                // OpenCV places the text's bottom-left corner at the given point, so y marks the
                // baseline of the digits.
                Cv2.PutText(src, distStr, new Point(x, y), fontFace, 2.0, lineColor, 4, LineTypes.Link8);
            }

            // 按 t1, t2, t3 依次完成箭头直线和数值标注的绘制
            AnnotateSingleDimension(t1);
            AnnotateSingleDimension(t2);
            AnnotateSingleDimension(t3);

            // 覆盖写回带标记原图
            Cv2.ImWrite(imagePath, src);
        }

        /// <summary>
        /// 对轮廓数组逐一校验，返回有效轮廓
        /// </summary>
        private static List<Point[]> FilterValidContours(Point[][] contours, Size imageSize)
        {
            // The contour arrays are copied into a list before filtering.
            return FilterOutCoordinateSystem(contours.ToList(), imageSize);
        }

        /// <summary>
        /// 轮廓尺寸及长宽比有效性校验
        /// </summary>
        private static bool IsValidContour(Point[] contour, Size imageSize, double maxThreshold)
        {
            // A contour passes unless its area is under 0.05% or over 30% of the image, its box
            // covers more than 85% of both sides, or its box is over 15 times longer than wide.
            // Example: on 1000×800 the area must lie between 400 and 240000 pixels, and a 300×10
            // box (ratio 30) fails.
            var rect = Cv2.BoundingRect(contour);

            int width = imageSize.Width;
            int height = imageSize.Height;
            int imageArea = width * height;
            double contourArea = Cv2.ContourArea(contour);

            // 补充长宽比约束：排除极细长的条状直线（坐标轴指示线、标尺线、标题横线）
            double aspectRatio = 0;
            // A zero-width or zero-height box keeps ratio 0 here, but its contour area is 0, so
            // the area test rejects it.
            if (rect.Width > 0 && rect.Height > 0)
            {
                aspectRatio = Math.Max((double)rect.Width / rect.Height, (double)rect.Height / rect.Width);
            }

            bool isValid = !(contourArea < imageArea * 0.0005 ||
                   contourArea > imageArea * 0.3 ||
                   (rect.Width > width * 0.85 && rect.Height > height * 0.85) ||
                   aspectRatio > 15);

            return isValid;
        }
    }

    /// <summary>
    /// 轮廓提取结果，释放时清理 Source 图像
    /// </summary>
    public sealed class ContourExtractionResult : IDisposable
    {
        private readonly Mat _source;
        private readonly HierarchyIndex[] _hierarchy;

        public Mat Source { get => _source; init => _source = value; }
        public List<Point[]> ValidContours { get; init; }
        public HierarchyIndex[] Hierarchy { get => _hierarchy; init => _hierarchy = value; }

        /// <summary>
        /// Disposing releases only the source image; the contour list and hierarchy are managed
        /// data.
        /// </summary>
        public void Dispose() => _source?.Dispose();
    }

    /// <summary>
    /// 裁切结果：裁切矩形及是否存在有效轮廓
    /// </summary>
    public sealed class CropResult
    {
        /// <summary>
        /// The tuple holds x, y, width and height in source-image pixels.
        /// </summary>
        public (int x, int y, int width, int height) CropRect { get; init; }
        public bool HasValidContours { get; init; }
    }
}
