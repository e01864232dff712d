/*
 * Holds the fixed lists of tolerance zones and fits that the keyboard properties expose and that
 * the table builders check cells against, plus the letter arrays that become table column headers.
 * Each list is filled once, in its static field initializer, by CreateZone or CreateFit, and is
 * exposed typed as IReadOnlyList. A zone table cell counts as valid only when its text equals some
 * Label here, and a fit table cell only when a fit here matches its grade and shaft letters, so
 * editing these lists changes which keyboard keys are enabled.
 */
using System.Collections.Generic;

namespace CatiaAider.Modules.PrdOpModule.Models;

/// <summary>
/// Static canonical tables for hole and shaft tolerance zone keyboards.
/// </summary>
public partial class ToleranceZoneKeyModel
{
    /// <summary>
    /// This is one shared instance, so any change to it is seen by every holder. Only IsEmpty is
    /// set: Label is null, IsHoleZone keeps its default true and IsFit its default false.
    /// </summary>
    public static readonly ToleranceZoneKeyModel Blank = new ToleranceZoneKeyModel { IsEmpty = true };

    /// <summary>
    /// Hole zones, upper-case letters. Adding a char to a string in C# concatenates, so 'H' + "6"
    /// gives "H6", and that label must equal, case included, the text a hole zone table cell builds
    /// from column header and row grade, or the cell is marked empty. Grade repeats the label's
    /// number and Priority is 1 or 2. A zone whose letter is not in HoleLetters or whose grade is
    /// outside rows 6 to 11 is reachable only through HoleKeyboard, not through the hole zone
    /// table.
    /// </summary>
    private static readonly IReadOnlyList<ToleranceZoneKeyModel> HoleZones =
        new List<ToleranceZoneKeyModel>
        {
            CreateZone(true,'H' + "6", 6, 1),
            CreateZone(true,'G' + "6", 6, 1),
            CreateZone(true,'F' + "6", 6, 1),
            CreateZone(true,'E' + "6", 6, 1),
            CreateZone(true,'D' + "6", 6, 1),
            CreateZone(true,'C' + "6", 6, 1),
            CreateZone(true,'B' + "6", 6, 1),
            CreateZone(true,'A' + "6", 6, 1),
            CreateZone(true,"AB" + "6", 6, 1),
            CreateZone(true,"AC" + "6", 6, 1),
            CreateZone(true,'H' + "7", 7, 1),
            CreateZone(true,'G' + "7", 7, 2),
            CreateZone(true,'F' + "7", 7, 2),
            CreateZone(true,'E' + "7", 7, 2),
            CreateZone(true,'D' + "7", 7, 2),
            CreateZone(true,'C' + "7", 7, 1),
            CreateZone(true,"AB" + "7", 7, 2),
            CreateZone(true,"AC" + "7", 7, 2),
            CreateZone(true,'C' + "7", 7, 2),
            CreateZone(true,'A' + "7", 7, 1),
            CreateZone(true,'B' + "7", 7, 2),
            CreateZone(true,"AC" + "7", 7, 2),
            CreateZone(true,'H' + "8", 8, 1),
            CreateZone(true,'G' + "8", 8, 2),
            CreateZone(true,'F' + "8", 8, 2),
            CreateZone(true,'E' + "8", 8, 1),
            CreateZone(true,'D' + "8", 8, 1),
            CreateZone(true,'H' + "9", 9, 1),
            CreateZone(true,'G' + "9", 9, 2),
            CreateZone(true,'F' + "9", 9, 1),
            CreateZone(true,'H' + "10", 10, 1),
            CreateZone(true,'G' + "10", 10, 2),
            CreateZone(true,'F' + "10", 10, 1),
            CreateZone(true,'H' + "11", 11, 1),
            CreateZone(true,"AB" + "11", 11, 2),
            CreateZone(true,"AC" + "11", 11, 2),
            CreateZone(true,'C' + "11", 11, 1),
            CreateZone(true,'B' + "11", 11, 2),
        };

    /// <summary>
    /// Shaft zones, lower-case letters, checked by the shaft zone table in the same way but over
    /// rows 5 to 11. A cell whose text is missing here becomes an empty key: grade 5 lists only h,
    /// g, f, e, d, ac and c, so the cells "ab5", "a5" and "b5" are empty.
    /// </summary>
    private static readonly IReadOnlyList<ToleranceZoneKeyModel> ShaftZones =
        new List<ToleranceZoneKeyModel>
        {
            CreateZone(false,'h' + "5", 5, 1),
            CreateZone(false,'g' + "5", 5, 1),
            CreateZone(false,'f' + "5", 5, 1),
            CreateZone(false,'e' + "5", 5, 1),
            CreateZone(false,'d' + "5", 5, 1),
            CreateZone(false,"ac" + "5", 5, 1),
            CreateZone(false,'c' + "5", 5, 1),
            CreateZone(false,'h' + "6", 6, 1),
            CreateZone(false,'g' + "6", 6, 2),
            CreateZone(false,'f' + "6", 6, 2),
            CreateZone(false,'e' + "6", 6, 2),
            CreateZone(false,'d' + "6", 6, 2),
            CreateZone(false,'c' + "6", 6, 2),
            CreateZone(false,"ab" + "6", 6, 1),
            CreateZone(false,'a' + "6", 6, 1),
            CreateZone(false,"ab" + "6", 6, 1),
            CreateZone(false,'h' + "7", 7, 1),
            CreateZone(false,'g' + "7", 7, 2),
            CreateZone(false,'f' + "7", 7, 2),
            CreateZone(false,'e' + "7", 7, 1),
            CreateZone(false,'d' + "7", 7, 1),
            CreateZone(false,'b' + "7", 7, 1),
            CreateZone(false,'a' + "7", 7, 1),
            CreateZone(false,"ac" + "7", 7, 1),
            CreateZone(false,'c' + "7", 7, 1),
            CreateZone(false,"ab" + "7", 7, 1),
            CreateZone(false,"ac" + "7", 7, 1),
            CreateZone(false,'h' + "8", 8, 1),
            CreateZone(false,'g' + "8", 8, 2),
            CreateZone(false,'f' + "8", 8, 1),
            CreateZone(false,'e' + "8", 8, 1),
            CreateZone(false,'d' + "8", 8, 1),
            CreateZone(false,'h' + "9", 9, 1),
            CreateZone(false,'g' + "9", 9, 2),
            CreateZone(false,'f' + "9", 9, 1),
            CreateZone(false,'e' + "9", 9, 1),
            CreateZone(false,'d' + "9", 9, 2),
            CreateZone(false,'g' + "9", 9, 2),
            CreateZone(false,'h' + "10", 10, 1),
            CreateZone(false,'f' + "10", 10, 1),
            CreateZone(false,'e' + "10", 10, 2),
            CreateZone(false,'h' + "11", 11, 2),
            CreateZone(false,'c' + "11", 11, 2),
            CreateZone(false,'e' + "11", 11, 2),
            CreateZone(false,'a' + "11", 11, 2),
        };

    /// <summary>
    /// Hole-basis fits read by HoldsFit for the hole base fit table, matched on HoleGrade and on
    /// the shaft part after the slash with trailing digits removed, case ignored. For example
    /// "H7/k6" has HoleGrade 7 and shaft part "k", so it keeps the K cell of row H7, while no fit
    /// of HoleGrade 7 has shaft letters "m", so the M cell of that row is empty. CreateFit stores
    /// shaftGrade as both ShaftGrade and Grade and leaves ShaftCode null.
    /// </summary>
    private static readonly IReadOnlyList<ToleranceZoneKeyModel> HoleBaseFits =
        new List<ToleranceZoneKeyModel>
        {
            CreateFit('H' + "6/" + 'k' + "5", 6, "H" + 6, 5, 1), CreateFit('H' + "6/" + 'n' + "5", 6, "H" + 6, 5, 1), CreateFit('H' + "6/" + 'p' + "5", 6, "H" + 6, 5, 1), CreateFit('H' + "6/" + 'r' + "5", 6, "H" + 6, 5, 1), CreateFit('H' + "6/" + 's' + "5", 6, "H" + 6, 5, 1),
            CreateFit('H' + "6/" + 'u' + "5", 6, "H" + 6, 5, 1),
            CreateFit('H' + "7/" + 'k' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'n' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'p' + "6", 7, "H" + 7, 6, 2), CreateFit('H' + "7/" + 'r' + "6", 7, "H" + 7, 6, 2), CreateFit('H' + "7/" + 's' + "6", 7, "H" + 7, 6, 2),
            CreateFit('H' + "7/" + 'u' + "6", 7, "H" + 7, 6, 2),
            CreateFit('H' + "7/" + "U6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + "U7", 7, "H" + 7, 7, 2), CreateFit('H' + "7/" + "U6", 7, "H" + 7, 6, 2), CreateFit('H' + "7/" + 'r' + "7", 7, "H" + 7, 7, 2), CreateFit('H' + "7/" + 's' + "7", 7, "H" + 7, 7, 2),
            CreateFit('H' + "7/" + 'u' + "7", 7, "H" + 7, 7, 2),
            CreateFit('H' + "7/" + "U7", 7, "H" + 7, 7, 2), CreateFit('H' + "8/" + 'r' + "8", 8, "H" + 8, 7, 2), CreateFit('H' + "8/" + 's' + "8", 8, "H" + 8, 7, 2), CreateFit('H' + "8/" + 'u' + "8", 8, "H" + 8, 7, 2), CreateFit('H' + "8/" + "U8", 8, "H" + 8, 7, 1),
            CreateFit('H' + "9/" + 's' + "9", 9, "H" + 9, 8, 2),
            CreateFit('H' + "9/" + 's' + "8", 9, "H" + 9, 8, 2),
            CreateFit('H' + "9/" + 'u' + "8", 9, "H" + 9, 8, 1), CreateFit('H' + "9/" + "U8", 9, "H" + 9, 8, 2),
            CreateFit('H' + "10/" + 's' + "10", 10, "H" + 10, 10, 2), CreateFit('H' + "10/" + 'u' + "10", 10, "H" + 10, 10, 2),

        };

    /// <summary>
    /// Fits read by HoldsFit for the shaft base fit table, matched on ShaftGrade instead of
    /// HoleGrade. Row h6 keeps k, n and p because "H7/k6", "H7/n6" and "H7/p6" have ShaftGrade 6,
    /// while m stays empty. Two-letter shaft parts such as "js" or "ds" keep both letters after
    /// digit trimming, so they match no single-letter column.
    /// </summary>
    private static readonly IReadOnlyList<ToleranceZoneKeyModel> ShaftBaseFits =
        new List<ToleranceZoneKeyModel>
        {
            CreateFit('H' + "7/" + 'h' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'j' + 's' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'k' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'n' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'p' + "6", 7, "H" + 7, 6, 1),
            CreateFit('H' + "7/" + 'r' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 's' + "6", 7, "H" + 7, 6, 1), CreateFit('H' + "7/" + 'r' + "7", 7, "H" + 7, 7, 1), CreateFit('H' + "7/" + 'g' + "7", 7, "H" + 7, 7, 1), CreateFit('H' + "7/" + 'h' + "7", 7, "H" + 7, 7, 1),
            CreateFit('H' + "8/" + 'e' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + "U7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'u' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'r' + "8", 8, "H" + 8, 8, 1), CreateFit('H' + "8/" + 'e' + "8", 8, "H" + 8, 8, 1),
            CreateFit('H' + "8/" + 'k' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'g' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'a' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'c' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'j' + "7", 8, "H" + 8, 7, 1),
            CreateFit('H' + "8/" + 'r' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'd' + 's' + "7", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'e' + "8", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'g' + "8", 8, "H" + 8, 7, 1), CreateFit('H' + "8/" + 'h' + "8", 8, "H" + 8, 8, 1),
            CreateFit('H' + "9/" + 'd' + "9", 9, "H" + 9, 9, 2), CreateFit('H' + "9/" + 'e' + "9", 9, "H" + 9, 9, 2), CreateFit('H' + "9/" + 'e' + 's' + "9", 9, "H" + 9, 8, 1), CreateFit('H' + "9/" + 'h' + "9", 9, "H" + 9, 9, 1), CreateFit('H' + "9/" + "U8", 9, "H" + 9, 8, 2),
            CreateFit('H' + "9/" + 'g' + "8", 9, "H" + 9, 8, 2), CreateFit('H' + "9/" + 'j' + "8", 9, "H" + 9, 8, 1), CreateFit('H' + "9/" + 'u' + "8", 9, "H" + 9, 8, 1), CreateFit('H' + "9/" + 'k' + "8", 9, "H" + 9, 8, 1), CreateFit('H' + "9/" + 'j' + 's' + "8", 9, "H" + 9, 8, 1),
            CreateFit('H' + "10/" + 'u' + "10", 10, "H" + 10, 10, 1), CreateFit('H' + "10/" + 'h' + "10", 10, "H" + 10, 10, 1), CreateFit('H' + "10/" + 'd' + "10", 10, "H" + 10, 10, 1), CreateFit('H' + "10/" + 's' + "10", 10, "H" + 10, 10, 1), CreateFit('H' + "10/" + 'r' + "10", 10, "H" + 10, 10, 1),
            CreateFit('H' + "11/" + 'h' + "11", 11, "H" + 11, 11, 1), CreateFit('H' + "11/" + 'd' + "11", 11, "H" + 11, 11, 1), CreateFit('H' + "11/" + 'j' + 's' + "11", 11, "H" + 11, 11, 1), CreateFit('H' + "11/" + 'e' + "11", 11, "H" + 11, 11, 1), CreateFit('H' + "11/" + 'a' + "11", 11, "H" + 11, 11, 1),
            CreateFit('H' + "11/" + 'c' + "11", 11, "H" + 11, 11, 1)
        };

    /// <summary>
    /// Column headers of the hole zone table, in display order; each header plus a row grade must
    /// spell a HoleZones label, so a header changed here without matching labels there leaves its
    /// whole column empty.
    /// </summary>
    private static readonly string[] HoleLetters =
    [
        "H", "G", "F", "E", "D", "C", "B", "A", "AB", "AC"
    ];

    /// <summary>
    /// Column headers of the shaft zone table, checked against ShaftZones labels the same way.
    /// </summary>
    private static readonly string[] ShaftLetters =
    [
        "h", "g", "f", "e", "d", "ac", "c", "ab", "a", "b"
    ];

    /// <summary>
    /// Columns of the hole base fit table. The row overrides address them by position, so K must
    /// stay at 0, M at 1, N at 2 and P at 3 for "H7/K" and the rest to land under the right header.
    /// </summary>
    private static readonly string[] HoleFitLetters =
    [
        "K", "M", "N", "P"
    ];

    /// <summary>
    /// Columns of the shaft base fit table, addressed by position in the same way by its row
    /// overrides.
    /// </summary>
    private static readonly string[] ShaftFitLetters =
    [
        "k", "m", "n", "p"
    ];

    private static readonly string[] InterferenceLetters =
    [
        "U", "S", "R", "U", "S", "U", "S"
    ];
}
