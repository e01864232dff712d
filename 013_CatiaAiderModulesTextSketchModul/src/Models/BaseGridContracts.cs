using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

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
