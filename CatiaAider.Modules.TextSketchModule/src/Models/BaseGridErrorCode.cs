/*
 * Enumerates the failure kinds a base-grid operation can report, from parameter and edge checks to
 * text layout and document or modeling steps.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

public enum BaseGridErrorCode
{
    /// <summary>
    /// Values count up from zero in declaration order, so reordering members changes their
    /// integers.
    /// </summary>
    InvalidParameters,
    InvalidEdge,
    EdgeNotOnPlane,
    NonPerpendicularEdges,
    UnsupportedPlane,
    FirstEdgeAxisMismatch,
    SecondEdgeAxisMismatch,
    IntersectionInsideEdge,
    NoGridCoordinates,
    MissingGlyph,
    TextGeometryFailed,
    TextDoesNotFit,
    UnsupportedDocument,
    ExitSketch,
    SelectionCancelled,
    CatiaOperationFailed,
    TargetPartUpdateFailed,
    SketchCreationFailed,
    PocketCreationFailed,
    GeometrySegmentDegenerate
}
