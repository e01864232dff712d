/*
 * Holds the inputs for one sketch run: typeface, size, spacing and text, plus option switches, a
 * per-segment point count and a window handle.
 */
namespace CatiaAider.Modules.TextSketchModule.Models;

using System.Windows.Media;

public class SketchArgs
{
    public Typeface? TargetTypeface { get; set; }
    public double TargetSize { get; set; }
    public double TargetSpacing { get; set; }
    public string? TargetString { get; set; }

    /// <summary>
    /// Each switch starts true, so a fresh instance enables every option until a caller clears it.
    /// </summary>
    public bool UseDefaultSpacing { get; set; } = true;
    public bool UseSmoothing { get; set; } = true;
    public bool UseG1Smoothing { get; set; } = true;
    public bool UseC1Smoothing { get; set; } = true;
    public bool UseC2Smoothing { get; set; } = true;
    public bool ForceStandardRendering { get; set; } = true;
    public bool ForceSingleLineRendering { get; set; } = true;
    public bool ForceOverlapCheck { get; set; } = true;
    public bool ForceEndSeperation { get; set; } = true;
    public int NumberOfPointsPerCBS { get; set; } = 30;
    public bool CreateAsCATScript { get; set; } = true;
    public bool CreateAsVBScript { get; set; } = true;
    public bool CreateAsVBACode { get; set; } = true;
    /// <summary>
    /// nint matches the platform pointer size, so a native window handle fits on both 32-bit and
    /// 64-bit.
    /// </summary>
    public nint HWnd { get; set; }
}
