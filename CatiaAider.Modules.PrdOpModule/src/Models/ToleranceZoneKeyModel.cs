using System.Collections.Generic;

namespace CatiaAider.Modules.PrdOpModule.Models;

/// <summary>
/// Keyboard key model for one tolerance zone value.
/// </summary>
public partial class ToleranceZoneKeyModel
{
    /// <summary>
    /// Priority for sorting and display.
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// Full tolerance zone label such as H6, f7 or H7/js6, js6/h7.
    /// </summary>
    public string? Label { get; set; }

    /// <summary>
    /// Cell label without keyboard table row prefix.
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Numeric IT grade used for color output and sorting.
    /// </summary>
    public int Grade { get; set; }

    /// <summary>
    /// Whether this is a hole zone; false means shaft zone.
    /// </summary>
    public bool IsHoleZone { get; set; } = true;

    /// <summary>
    /// Blank cells are invalid combinations.
    /// </summary>
    public bool IsEmpty { get; set; } = false;

    /// <summary>
    /// True when this cell is a hole/shaft fit.
    /// </summary>
    public bool IsFit { get; set; } = false;

    /// <summary>
    /// Hole portion of a fit label. Null for single zones and base-hole/base-shaft labels.
    /// </summary>
    public string? HoleCode { get; set; }

    /// <summary>
    /// Numeric grade of the hole portion. 0 for non-fit labels.
    /// </summary>
    public int HoleGrade { get; set; }

    /// <summary>
    /// Shaft portion of a fit label. Null for single zones and base-hole/base-shaft labels.
    /// </summary>
    public string? ShaftCode { get; set; }

    /// <summary>
    /// Numeric grade of the shaft portion. 0 for non-fit labels.
    /// </summary>
    public int ShaftGrade { get; set; }

    /// <summary>
    /// Only the hole/shaft flag, label, grade and priority are set. Code, HoleCode and ShaftCode
    /// stay null, and every other member keeps its default.
    /// </summary>
    private static ToleranceZoneKeyModel CreateZone(bool isHoleZone, string label, int grade, int priority) => new()
    {
        IsHoleZone = isHoleZone,
        Label = label,
        Grade = grade,
        Priority = priority
    };

    /// <summary>
    /// A fit is keyed on its shaft side: Grade copies shaftGrade and IsHoleZone is false, so
    /// sorting and colouring by Grade follow the shaft grade. For example, "H7/k6" with 7, "H7", 6
    /// gives HoleGrade 7 and Grade 6.
    /// </summary>
    private static ToleranceZoneKeyModel CreateFit(string label, int holeGrade, string holeCode, int shaftGrade, int priority) => new()
    {
        IsFit = true,
        Label = label,
        HoleGrade = holeGrade,
        HoleCode = holeCode,
        ShaftGrade = shaftGrade,
        Grade = shaftGrade,
        IsHoleZone = false,
        Priority = priority
    };

    /// <summary>
    /// Each of these returns the same shared list instance on every access.
    /// </summary>
    public static IReadOnlyList<ToleranceZoneKeyModel> HoleKeyboard => HoleZones;
    public static IReadOnlyList<ToleranceZoneKeyModel> ShaftKeyboard => ShaftZones;
    public static IReadOnlyList<ToleranceZoneKeyModel> HoleBaseFitKeyboard => HoleBaseFits;
    public static IReadOnlyList<ToleranceZoneKeyModel> ShaftBaseFitKeyboard => ShaftBaseFits;
}
