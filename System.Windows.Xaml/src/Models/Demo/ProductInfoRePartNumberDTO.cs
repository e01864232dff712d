using System.Collections.ObjectModel;

namespace System.Windows.Xaml.Models.Demo;

/// <summary>
/// RePartNumber功能专用的数据模型
/// 用于描述CATIA文档在重新编号图号功能中的影响项目信息
/// </summary>
public class ProductInfoRePartNumberDTO : ProductInfoBase
    , IProductInfoDTOBase<ProductInfoRePartNumberDTO>
{
    /// <summary>
    /// CATIA文档对象
    /// </summary>
    public INFITF.Document? Doc { get; set; }

    /// <summary>
    /// 文档类型（Part或Product）
    /// </summary>
    public ProductInfoBase.DocTypes DocType { get; set; }

    /// <summary>
    /// 新的完整路径（重命名后的路径）
    /// </summary>
    public string? NewFullName { get; set; }

    /// <summary>
    /// 扩展名（.CATPart或.CATProduct）
    /// </summary>
    public string? ExtensionName { get; set; }

    /// <summary>
    /// 父文档路径（父级文档的完整路径）
    /// </summary>
    public string? ParentDocPath { get; set; }

    /// <summary>
    /// 文档路径
    /// </summary>
    public string? DocPath { get; set; }

    /// <summary>
    /// 零件号
    /// </summary>
    public override string? PartNumber { get; set; }

    /// <summary>
    /// 父零件号
    /// </summary>
    public string? ParentPartNumber { get; set; }

    /// <summary>
    /// 数量字符串
    /// </summary>
    public string? Quantity { get; set; }

    /// <summary>
    /// 数量
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// 是否镜像
    /// </summary>
    public bool IsMirror { get; set; }

    /// <summary>
    /// 镜像数量
    /// </summary>
    public int MirrorCount { get; set; }

    /// <summary>
    /// 父级影响项目
    /// </summary>
    public IProductInfoDTOBase<ProductInfoRePartNumberDTO>? ParentProductInfo { get; set; }

    /// <summary>
    /// 子级影响项目集合
    /// </summary>
    public ObservableCollection<ProductInfoRePartNumberDTO> ProductInfoDTOs { get; set; } = [];

    /// <summary>
    /// 是否选中（用于UI绑定）
    /// </summary>
    public bool IsItemSelected { get; set; } = false;

    /// <summary>
    /// Path of the instance in the tree, instance names joined by '/', e.g. "Asm/Sub.1/P1.1".
    /// </summary>
    public string? ProductInfoInstancePath { get; set; }

    /// <summary>
    /// Full name of the document that holds the reference product; null for a component.
    /// </summary>
    public string? ReferenceProduct { get; set; }

    public bool IsEffectiveRePartNumber { get; set; }

    public string? CommercialName { get; set; }

    public string? DraftingInfo { get; set; }

    /// <summary>
    /// Further instances of the same reference met later in the tree.
    /// </summary>
    public List<ProductInfoBase> ElseProductInfoInstancePaths { get; set; } = [];

    public bool IsVisited { get; set; }

    /// <summary>
    /// Why this node cannot be renumbered or saved; null when nothing failed.
    /// </summary>
    public string? Error { get; set; }

    /// <summary>
    /// True once the node's document is saved under its current part number.
    /// </summary>
    public bool IsFileSaved { get; set; }

    public int InitialIndex { get; set; }

    public int WeightIndex { get; set; }

    public NodeType NodeType { get; set; }

    /// <summary>
    /// Tags the node with the type when the condition holds.
    /// </summary>
    public void SetNodeType(bool condition, NodeType nodeType)
    {
        if (condition) NodeType = nodeType;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public ProductInfoRePartNumberDTO()
    {
    }
}

/// <summary>
/// Kind of a node in the renumbering tree.
/// </summary>
public enum NodeType
{
    Normal,
    MfgTemplate,
    Optional
}
