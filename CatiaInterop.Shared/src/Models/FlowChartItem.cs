namespace CatiaInterop.Shared.Models;

using System.Collections.Generic;

/// <summary>
/// A node of a flow chart drawn from a product tree; Name is the instance name of its product.
/// </summary>
public interface IFlowChartNode<TNode>
{
    bool IsVisible { get; }

    string Name { get; }

    /// <summary>
    /// The name its images are filed under; null until the first capture assigns it.
    /// </summary>
    string SpeciallyAssignedName { get; set; }

    IEnumerable<TNode> Children { get; }
}

/// <summary>
/// 流程图节点：叶子节点对应一个零件，其余为逻辑分组
/// </summary>
public class FlowChartItem : IFlowChartNode<FlowChartItem>
{
    public string Name { get; set; }

    public bool IsVisible { get; set; } = true;

    public string SpeciallyAssignedName { get; set; }

    public List<FlowChartItem> Children { get; } = new();

    IEnumerable<FlowChartItem> IFlowChartNode<FlowChartItem>.Children => Children;

    public bool IsLeaf => Children.Count == 0;

    /// <summary>
    /// A thin leaf (a sheet, a washer) gets no image of its own.
    /// </summary>
    public bool IsThin { get; set; }

    public string LeafImagePath { get; set; }
}

/// <summary>
/// 测量节点：左右两个零件之间的距离，截取等轴测、正视、侧视三张图
/// </summary>
public class FlowChartMeasurementNode : FlowChartItem
{
    public FlowChartItem LeftNode { get; set; }

    public FlowChartItem RightNode { get; set; }

    /// <summary>
    /// The last image captured for this node.
    /// </summary>
    public string ImagePath { get; set; }
}
