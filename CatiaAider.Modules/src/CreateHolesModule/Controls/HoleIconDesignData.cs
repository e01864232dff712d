/*
 * Holds a mutable set of preset values for hole icons, with no logic of its own: color strings, a
 * counterbore dimension string, three hole diameters, edge distances, spacing and an
 * expanded-state flag.
 */
namespace CatiaAider.Modules.CreateHolesModule.Controls;

public sealed class HoleIconDesignData
{
  #region Properties

  public string ThroughHoleColorHex { get; set; } = "#C0086E77";
  public string PinColorHex { get; set; } = "#C000ED00";
  public string ThreadColorHex { get; set; } = "#80086E77";
  public string CounterboredColorHex { get; set; } = "#C080ED00";
  public string DimensionColorHex { get; set; } = "#1050F1FF";
  /// <summary>
  /// Kept as a string, so the leading zero in the default survives.
  /// </summary>
  public string CounterboredDimension { get; set; } = "036";

  public double PinHoleDiameter { get; set; } = 5d;
  public double ThreadHoleDiameter { get; set; } = 4d;
  public double ThroughHoleDiameter { get; set; } = 6.375;
  public double DistanceToSideEdge { get; set; } = 23.38;
  public double DistanceToStartEdge { get; set; } = 20.465;
  public double HoleSpace { get; set; } = 0.875;
  public double SpaceOnStartDirection { get; set; } = 17d;
  public bool IsDimEditorExpanded { get; set; } = true;

  #endregion
}
