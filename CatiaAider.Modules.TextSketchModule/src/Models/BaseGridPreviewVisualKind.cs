/*
 * Kinds of preview visual: board, grid lines, labels, outlines, guides and failure or conflict
 * markers.
 */
using System.Windows;

namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridPreviewVisualKind
{
    Board,
    GridLine,
    Label,
    AdjustedLabel,
    PreferredOutline,
    AvoidanceGuide,
    CandidateOutline,
    FailedLabel,
    ConflictLabel,
    ConflictLine
}
