namespace CatiaAider.Modules.TextSketchModule.Service;

/// <summary>
/// Stamp type. FCF = GD&amp;T + Data Characteristics, Box = Frame, etc.
/// </summary>
public enum StampType
{
    /// <summary>
    /// GeoTol Frame.
    /// </summary>
    FeatureControlFrame,
    /// <summary>
    /// No jointing.
    /// </summary>
    Box,
    /// <summary>
    /// Up on sketch plane, clearance.
    /// </summary>
    ClearanceUp,
    /// <summary>
    /// Left the clearance on the sketch plane.
    /// </summary>
    ClearanceLeft,
    /// <summary>
    /// Right side clearance on the sketch plane.
    /// </summary>
    ClearanceRight,
    /// <summary>
    /// Double clearance
    /// </summary>
    ClearanceDouble,
    /// <summary>
    /// Text on one line, with no frame.
    /// </summary>
    Linear,
}

/// <summary>
/// GD &amp; T characteristics. See ASME Y14.5-2009.
/// </summary>
public enum GdtCharacteristic
{
    /// <summary>
    /// Straightness.
    /// </summary>
    Straightness,
    /// <summary>
    /// Flatness.
    /// </summary>
    Flatness,
    /// <summary>
    /// Circularity.
    /// </summary>
    Circularity,
    /// <summary>
    /// Cylindricity.
    /// </summary>
    Cylindricity,
    /// <summary>
    /// Line profile.
    /// </summary>
    ProfileLine,
    /// <summary>
    /// Surface profile.
    /// </summary>
    ProfileSurface,
    /// <summary>
    /// Parallelism.
    /// </summary>
    Parallelism,
    /// <summary>
    /// Perpendicularity.
    /// </summary>
    Perpendicularity,
    /// <summary>
    /// Angularity.
    /// </summary>
    Angularity,
    /// <summary>
    /// Position.
    /// </summary>
    Position,
    /// <summary>
    /// Coaxiality.
    /// </summary>
    Coaxiality,
    /// <summary>
    /// Symmetry.
    /// </summary>
    Symmetry,
    /// <summary>
    /// Circular runout.
    /// </summary>
    CircularRunout,
    /// <summary>
    /// Total runout.
    /// </summary>
    TotalRunout,
}

/// <summary>
/// Text arrangement.
/// </summary>
public enum TextArrangement
{
    /// <summary>
    /// Horizontal.
    /// </summary>
    Horizontal,
    /// <summary>
    /// Vertical.
    /// </summary>
    Vertical,
    /// <summary>
    /// Circular.
    /// </summary>
    Circular,
    /// <summary>
    /// Curve.
    /// </summary>
    Curve,
}

/// <summary>
/// Sentence alignment settings.
/// </summary>
public enum TextLineAlignment
{
    /// <summary>
    /// Left alignment.
    /// </summary>
    Left,
    /// <summary>
    /// Center alignment.
    /// </summary>
    Center,
    /// <summary>
    /// Right alignment.
    /// </summary>
    Right,
}
