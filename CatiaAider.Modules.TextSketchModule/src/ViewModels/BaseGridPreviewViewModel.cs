/*
 * Drives a preview of a base grid layout plan: it keeps the layout result, builds one list item
 * per candidate, and fills Visuals with shapes the result itself produces, while a viewport object
 * handles fitting, zooming and panning. The view reports its size through SetViewportSize and then
 * calls FitBoard or FocusConflict; until a positive size is known, visuals are rebuilt but never
 * fitted. Most texts and the create state are fixed at construction, and only ScaleText and
 * SelectedCandidate raise change notifications. FocusConflict adds a dashed outline around a
 * chosen candidate's text bounds and fits the view to include it.
 */
using CatiaAider.Modules.TextSketchModule.Models;
using CatiaAider.Modules.TextSketchModule.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CatiaAider.Modules.TextSketchModule.ViewModels
{
    /// <summary>
    /// 负责底板方案预览的状态管理与几何投影。
    /// </summary>
    public sealed class BaseGridPreviewViewModel : Prism.Mvvm.BindableBase
    {
        private readonly BaseGridSettings _settings;
        private readonly bool _isSingleLineFont;
        private readonly IReadOnlyList<IGeomElement> _lines;
        private readonly IReadOnlyList<BaseGridTextGeometry> _texts;
        private readonly BaseGridLayoutResult _result;
        private readonly bool _isCnUI;

        /// <summary>
        /// Last size passed to SetViewportSize; it stays zero until the view reports one, and while
        /// it is zero the fit steps are skipped.
        /// </summary>
        private double _lastViewportWidth;
        private double _lastViewportHeight;
        /// <summary>
        /// Set once from the plan's success. CanCreate and IsFailure read it and never raise
        /// change notifications.
        /// </summary>
        private bool _createEnabled;
        private BaseGridPreviewCandidateItem? _selectedCandidate;

        private readonly ObservableCollection<BaseGridPreviewVisual> _visuals;
        private readonly ObservableCollection<BaseGridPreviewCandidateItem> _candidates;
        private readonly BaseGridPreviewViewport _viewport;
        private readonly string _frameText;
        private readonly string _summary;
        private string _scaleText;
        private readonly string _pendingMessage;

        /// <summary>
        /// 初始化预览视图模型。
        /// </summary>
        public BaseGridPreviewViewModel(
            BaseGridSettings settings,
            bool isSingleLineFont,
            IReadOnlyList<IGeomElement> lines,
            IReadOnlyList<BaseGridTextGeometry> texts,
            BaseGridLayoutResult result,
            bool isCnUI)
        {
            _settings = settings;
            _isSingleLineFont = isSingleLineFont;
            _lines = lines;
            _texts = texts;
            _result = result;
            _isCnUI = isCnUI;

            _visuals = new ObservableCollection<BaseGridPreviewVisual>();
            _candidates = new ObservableCollection<BaseGridPreviewCandidateItem>();
            _viewport = new BaseGridPreviewViewport();
            // Frame text, summary and pending message depend only on the candidate count, the
            // create state on the plan's success; none is recomputed.
            _frameText = BuildFrameText(result.Candidates.Count);
            _summary = BuildSummary(result.Candidates.Count);
            _scaleText = string.Empty;
            _createEnabled = result.Success;
            // The pending message is non-empty only when the plan has no candidates.
            _pendingMessage = result.Candidates.Count == 0 ? Text(".Pending", "方案生成完成后，才能选择版本并创建图纸。", "Preview plan first, then create sheet.") : string.Empty;

            // One list item per candidate: its label and the side of its line it stands on.
            for (var i = 0; i < result.Candidates.Count; i++)
            {
                var layout = result.Candidates[i].Layout;
                var sign = layout.Side == BaseGridLineSide.Positive ? 1 : -1;
                // A line id missing from the frame yields null, which fails the U test, so such a
                // candidate is described along Y. Example: Positive on a U line gives (1,0,0) and
                // "RIGHT"; Negative on a V line gives (0,-1,0) and "DOWN".
                var isU = result.Frame.Lines.FirstOrDefault(l => l.Id == layout.Id)?.Axis == BaseGridLineAxis.U;
                // Index is 1-based, so the first candidate gets 1.
                _candidates.Add(new BaseGridPreviewCandidateItem(i + 1, result.Candidates[i],
                    $"{layout.Text} {DescribeDirection(isU ? new GridVector3(sign, 0, 0) : new GridVector3(0, sign, 0))}"));
            }
            // The board is drawn from the start; a size change then fits it.
            FitWholeBoard();
        }

        /// <summary>
        /// 图形集合。
        /// </summary>
        public ObservableCollection<BaseGridPreviewVisual> Visuals => _visuals;

        /// <summary>
        /// 候选集合。
        /// </summary>
        public ObservableCollection<BaseGridPreviewCandidateItem> Candidates => _candidates;

        /// <summary>
        /// 视窗矩阵。
        /// </summary>
        public BaseGridPreviewViewport Viewport => _viewport;

        /// <summary>
        /// 版本摘要。
        /// </summary>
        public string Summary => _summary;

        /// <summary>
        /// 列表框标题。
        /// </summary>
        public string FrameText => _frameText;

        /// <summary>
        /// 缩放提示。
        /// </summary>
        public string ScaleText
        {
            get => _scaleText;
            private set
            {
                // Notifies only on an actual change, so zoom results that format to the same text
                // raise nothing.
                if (_scaleText != value)
                {
                    _scaleText = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 底部提示。
        /// </summary>
        public string PendingMessage => _pendingMessage;

        /// <summary>
        /// 是否可以执行创建。
        /// </summary>
        public bool CanCreate => _createEnabled;

        /// <summary>
        /// 是否处于失败态。
        /// </summary>
        public bool IsFailure => !_createEnabled;

        /// <summary>
        /// 当前正在预览的候选版本。
        /// </summary>
        public BaseGridPreviewCandidateItem? SelectedCandidate
        {
            get => _selectedCandidate;
            set
            {
                // Compared by reference, so a different record instance with equal values still
                // counts as a change and notifies.
                if (!ReferenceEquals(_selectedCandidate, value))
                {
                    _selectedCandidate = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 绑定当前预览视窗尺寸。
        /// </summary>
        public void SetViewportSize(double width, double height)
        {
            // Only stores the size; it takes effect only when a fit or focus runs afterwards, as
            // the control's size handler does.
            _lastViewportWidth = width;
            _lastViewportHeight = height;
        }

        /// <summary>
        /// 将整张设计板适配到当前窗口。
        /// </summary>
        public void FitBoard()
        {
            FitWholeBoard();
        }

        /// <summary>
        /// 聚焦当前冲突候选。
        /// </summary>
        public void FocusConflict()
        {
            FocusOnConflict();
        }

        /// <summary>
        /// 执行滚轮缩放。
        /// </summary>
        public void ZoomAt(Point anchor, double factor)
        {
            // A zero or negative factor is ignored, leaving the viewport and ScaleText as they
            // were.
            if (factor <= 0)
                return;

            _viewport.ZoomAt(anchor, factor);
            // Text returns the template unformatted here, so its braces survive for this Format
            // call; a scale of 2.345 gives "2.3x".
            ScaleText = string.Format(CultureInfo.InvariantCulture, Text(".Zoom", "{0:0.0}x", "{0:0.0}x"), _viewport.Scale);
        }

        /// <summary>
        /// 执行平移。
        /// </summary>
        public void Pan(Vector delta)
        {
            // Panning leaves the scale unchanged, so ScaleText is not updated.
            _viewport.Pan(delta);
        }

        private void FocusOnConflict()
        {
            // In fixed-step layout no outline is drawn. The whole board is shown instead.
            if (_settings.Layout.Type == BaseGridLayoutType.FixedStep)
            {
                FitWholeBoard();
                return;
            }

            // Prefers the first invalid candidate and falls back to the first candidate; the
            // result is null only when the plan has none.
            var conflictVersion = _result.Candidates.FirstOrDefault(static candidate => !candidate.IsValid)
                ?? _result.Candidates.FirstOrDefault();
            if (conflictVersion is null)
            {
                FitWholeBoard();
                return;
            }

            // A dashed red outline with a 30-unit pen and transparent fill, around the candidate's
            // text bounds before correction.
            IEnumerable<BaseGridPreviewVisual> focusVisuals = new[]
            {
                new BaseGridPreviewVisual(
                    $"conflict-outline-{conflictVersion.Input.Id}",
                    Brushes.Transparent,
                    pen: new Pen(Brushes.Red, 30)
                    {
                        DashStyle = DashStyles.Dash
                    },
                    geometry: conflictVersion.TextBoundsBeforeCorrection.ToRectangleGeometry())
            };

            // The outline is appended after the board visuals, so it comes last in the collection.
            focusVisuals = _result.BuildVisuals(_lastViewportWidth, _lastViewportHeight, isSingleLineFont: _isSingleLineFont, isCnUI: _isCnUI).Concat(focusVisuals);

            // Without a viewport size there is nothing to fit into, so the board and the outline are shown unfitted.
            if (_lastViewportWidth <= 0 || _lastViewportHeight <= 0)
            {
                _visuals.ApplyFrom(focusVisuals);
                return;
            }

            // Divides a fixed amount, 8*1000/25.4 or about 315, by the current horizontal scale of
            // the screen matrix: with M11 = 0.5 the offset is about 630. The matrix is read before
            // the fit below changes it.
            var offset = 8d * 1000 / 25.4 / _viewport.GetScreenMatrix(_result.BBox).M11;
            // The fit box covers the board and both the before- and after-correction text bounds,
            // each Union call taking the offset.
            var bbox = _result.BBox
                .Union(conflictVersion.TextBoundsBeforeCorrection, offset)
                .Union(conflictVersion.TextBoundsAfterCorrection, offset);

            _visuals.ApplyFrom(focusVisuals);
            _viewport.Fit(bbox, _lastViewportWidth, _lastViewportHeight);
        }

        private void FitWholeBoard()
        {
            // Visuals are rebuilt on every call, even when no size is known, and the current size
            // is passed through.
            _visuals.ApplyFrom(_result.BuildVisuals(_lastViewportWidth, _lastViewportHeight, isSingleLineFont: _isSingleLineFont, isCnUI: _isCnUI));

            if (_lastViewportWidth <= 0 || _lastViewportHeight <= 0)
                return;

            // Fits the result's bounding box alone; unlike FocusConflict, no offset is added.
            _viewport.Fit(_result.BBox, _lastViewportWidth, _lastViewportHeight);
        }

        private string BuildFrameText(int count)
            => Text(
                ".Frame",
                $"候选结果 ({count})",
                $"Candidates ({count})");

        /// <summary>
        /// For example, 5 vertical labels, 3 horizontal labels and 2 candidates give "Grid 5 x 3, 2
        /// candidate(s). " in the English UI.
        /// </summary>
        private string BuildSummary(int count)
            => Text(
                ".Summary",
                $"网格 {_settings.VerticalAxis.Labels.Count} x {_settings.HorizontalAxis.Labels.Count}, 候选 {count} 个",
                $"Grid {_settings.VerticalAxis.Labels.Count} x {_settings.HorizontalAxis.Labels.Count}, {count} candidate(s). ");

        /// <summary>
        /// Only signs beyond the tolerance count: X is checked first, then Y, and anything else,
        /// including a zero vector, reads "DOWN".
        /// </summary>
        private static string DescribeDirection(GridVector3 direction)
        {
            if (direction.X > BaseGridGeometry.DistanceTolerance)
                return "RIGHT";
            if (direction.X < -BaseGridGeometry.DistanceTolerance)
                return "LEFT";
            if (direction.Y > BaseGridGeometry.DistanceTolerance)
                return "UP";
            return "DOWN";
        }

        /// <summary>
        /// Picks the Chinese or English template from _isCnUI; without args the template comes back
        /// as is, braces included.
        /// </summary>
        private string Text(string suffix, string cn, string en, params object[] args)
        {
            var template = _isCnUI ? cn : en;
            if (args is null || args.Length == 0)
                return template;

            return string.Format(
                CultureInfo.InvariantCulture,
                template,
                args);
        }

        /// <summary>
        /// Uses the same format as ZoomAt, giving "1.2x" for a scale of 1.18.
        /// </summary>
        internal static string FormatScale(double scale)
            => string.Format(CultureInfo.InvariantCulture, "{0:0.0}x", scale);
    }
}
