namespace CatiaInterop.Shared.Models;


/// <summary>
/// 坐标轴标注信息
/// </summary>
public record AxisDimensionInfo(
    int AxisIndex,
    float StartX,
    float StartY,
    float EndX,
    float EndY,
    string Text
);
