using System.Collections.Generic;
using System.Numerics;

namespace CatiaAider.Modules.DrawingModule.Models;

/// <summary>The views of one drawing, as FrameModel weighs them.</summary>
public enum WindowGeometry
{
    MainView,
    TopView,
    ThirdView,
    FourthView
}

/// <summary>
/// Sizes (sheet mm) and centres of the main, top, third (left) and fourth (right) views of a drawing, and how far
/// each view is enlarged (a scale above 1 is enlarged; 0 and 1 are not).
/// </summary>
public class CATViewsModel
{
    public int ViewScale { get; set; }
    public int DetailScale { get; set; }
    public double ViewWidth { get; set; }
    public double ViewHeight { get; set; }
    public Vector2 ViewCenterPoint { get; set; }
    public int TopViewScale { get; set; }
    public double TopViewWidth { get; set; }
    public double TopViewHeight { get; set; }
    public Vector2 TopViewCenterPoint { get; set; }
    public int ThirdViewScale { get; set; }
    public double ThirdViewWidth { get; set; }
    public double ThirdViewHeight { get; set; }
    public Vector2 ThirdViewCenterPoint { get; set; }
    public int FourthViewScale { get; set; }
    public double FourthViewWidth { get; set; }
    public double FourthViewHeight { get; set; }
    public Vector2 FourthViewCenterPoint { get; set; }

    /// <summary>Three views side by side (a left or right view beside the main one).</summary>
    public bool isTri { get; set; }
}

/// <summary>The sizes of one model in the main, top, third and fourth views.</summary>
public class CatiaModel
{
    public List<double> FisrtEleDatumList { get; set; } = new();
    public List<double> SecEleDatumList { get; set; } = new();
    public List<double> ThrEleDatumList { get; set; } = new();
    public List<double> FouEleDatumList { get; set; } = new();
}
