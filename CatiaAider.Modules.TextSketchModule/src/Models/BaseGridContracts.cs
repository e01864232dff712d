using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.ViewModels;

namespace CatiaAider.Modules.TextSketchModule.Models;

/// <summary>
/// 坐标轴标签布局
/// </summary>
public sealed record BaseGridLayoutResult(BaseGridFrame Frame, IReadOnlyList<BaseGridLabelLayout> Labels, BaseGridLabelFailure Failure)
{
    /// <summary>
    /// Same condition RequirePlan checks, so true here means RequirePlan will not throw.
    /// </summary>
    public bool Success => Failure == BaseGridLabelFailure.None;

    /// <summary>
    /// The candidate chosen for each placed label, then, after a failure, those tried for the
    /// label that did not fit.
    /// </summary>
    public IReadOnlyList<BaseGridLabelCandidate> Candidates { get; init; } = Array.Empty<BaseGridLabelCandidate>();

    /// <summary>
    /// The board's rectangle.
    /// </summary>
    public GridRect BBox => Frame.Bounds;

    /// <summary>
    /// 转换为坐标系框架图
    /// </summary>
    /// <returns> 返回框架图 </returns>
    public BaseGridPlan RequirePlan()
    {
        // Any failure other than None makes this throw, so callers that must not throw should
        // check Success first.
        if (Failure != BaseGridLabelFailure.None)
        {
            // The failure's description becomes the exception message.
            throw new InvalidOperationException(Failure.GetDescription());
        }
        return Frame.With(Labels);
    }

    /// <summary>
    /// The board, its grid lines and the labels in board coordinates (U right, V up): placed
    /// labels, moved ones with the place they were meant for, and the candidates of a label that
    /// did not fit with the lines they cross. Pens are one screen pixel wide once the board fits
    /// a width x height view.
    /// </summary>
    public IEnumerable<BaseGridPreviewVisual> BuildVisuals(double width, double height, bool isSingleLineFont, bool isCnUI)
    {
        var pixel = width > 0 && height > 0
            ? Math.Max(BBox.Width / width, BBox.Height / height)
            : Math.Max(BBox.Width, BBox.Height) / 500;
        BaseGridPreviewVisual Visual(BaseGridPreviewVisualKind kind, GridRect rect, Brush fill, Brush stroke, int? id = null, DashStyle? dash = null) =>
            new(kind, rect.ToRectangleGeometry(), id)
            {
                Fill = fill,
                Pen = new Pen(stroke, pixel) { DashStyle = dash ?? DashStyles.Solid }
            };

        yield return Visual(BaseGridPreviewVisualKind.Board, BBox, Brushes.WhiteSmoke, Brushes.DimGray);
        var conflictLines = Failure.Candidates.SelectMany(c => c.CollidingLineIds).ToHashSet();
        foreach (var line in Frame.Lines)
        {
            yield return conflictLines.Contains(line.Id)
                ? Visual(BaseGridPreviewVisualKind.ConflictLine, line.Rectangle, Brushes.OrangeRed, Brushes.OrangeRed, line.Id)
                : Visual(BaseGridPreviewVisualKind.GridLine, line.Rectangle, Brushes.SteelBlue, Brushes.SteelBlue, line.Id);
        }
        foreach (var label in Labels)
        {
            var moved = label.Bounds != label.PreferredBounds;
            if (moved)
                yield return Visual(BaseGridPreviewVisualKind.PreferredOutline, label.PreferredBounds, Brushes.Transparent, Brushes.Gray, label.Id, DashStyles.Dash);
            // A single-line font is engraved as strokes, so its labels are drawn as outlines only.
            var fill = isSingleLineFont ? Brushes.Transparent : moved ? Brushes.Orange : Brushes.SeaGreen;
            yield return Visual(moved ? BaseGridPreviewVisualKind.AdjustedLabel : BaseGridPreviewVisualKind.Label, label.Bounds, fill,
                moved ? Brushes.DarkOrange : Brushes.DarkGreen, label.Id);
        }
        foreach (var candidate in Failure.Candidates)
        {
            yield return Visual(candidate.CollidingLabelIds.Count > 0 ? BaseGridPreviewVisualKind.ConflictLabel : BaseGridPreviewVisualKind.FailedLabel,
                candidate.Layout.Bounds, Brushes.Transparent, Brushes.Red, candidate.Layout.Id, DashStyles.Dot);
        }
    }
}

/// <summary>
/// 坐标轴标签文字字体参数
/// </summary>
public sealed record BaseGridFontArgs(Typeface Typeface, double TextHeight, double CharacterSpacing, int PointsPerSpline, bool UseSmoothing, bool IsSingleLineFont, nint HWnd);

/// <summary>
/// 坐标轴标签文字几何数据
/// </summary>
public sealed record BaseGridTextGeometry(int Id, string Text, IReadOnlyList<IGeomElement> Elements, BaseGridTextMeasurement Measurement);

/// <summary>
/// 坐标轴标签预览标签
/// </summary>
public sealed record BaseGridPreviewLabel(string Text, double Left, double Top);
