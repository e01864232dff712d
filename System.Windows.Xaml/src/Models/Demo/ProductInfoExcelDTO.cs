using System.Drawing;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;

namespace System.Windows.Xaml.Models.Demo;

/// <summary>
/// Excel导入数据模型
/// 用于描述Excel文件中的影响项目信息
/// </summary>
public class ProductInfoExcelDTO : ProductInfoDTOBase
    , IProductInfoDTOBase<ProductInfoExcelDTO>
{
    /// <summary>
    /// 图层索引（用于标识类型图层等）
    /// </summary>
    public int LayerIndex { get; set; }

    /// <summary>
    /// 颜色可见性（控制颜色UI显示）
    /// </summary>
    public string? ColorVisibility { get; set; }

    /// <summary>
    /// 主体颜色
    /// </summary>
    public string? BodyColor { get; set; }

    /// <summary>
    /// 是否有材质颜色（控制颜色UI显示）
    /// </summary>
    public string? IsHaveMaterialColor { get; set; }

    /// <summary>
    /// 材质通道值（用于材质颜色处理）
    /// </summary>
    public string? MaterialCh { get; set; }

    /// <summary>
    /// 属性模板可见性（控制属性UI显示）
    /// </summary>
    public string? PropertyTemplateVisibility { get; set; }

    /// <summary>
    /// 属性模板名称
    /// </summary>
    public string? PropertyTemplateName { get; set; }

    /// <summary>
    /// 子零件导出选项可见性（控制UI显示）
    /// </summary>
    public string? IsExportSubVisibility { get; set; }

    /// <summary>
    /// 是否导出子零件
    /// </summary>
    public bool IsExportSub { get; set; } = true;

    /// <summary>
    /// 材料
    /// </summary>
    public string? Material { get; set; }

    /// <summary>
    /// 零件号是否与文件名相同
    /// </summary>
    public bool IsPartNumberEqualFileName { get; set; } = true;

    /// <summary>
    /// 文档路径
    /// </summary>
    public string? DocPath { get; set; }

    /// <summary>
    /// 文件名（带扩展名）
    /// </summary>
    public string? FileName { get; set; }

    /// <summary>
    /// 零件名（不带扩展名）
    /// 用于在CATIA中查找Instance
    /// </summary>
    public string? InstanceName { get; set; }

    /// <summary>
    /// DTO类型标识
    /// </summary>
    public override string PartOrProduct { get; set; } = "Excel";

    /// <summary>
    /// 零件号
    /// </summary>
    public string? PartNumber { get; set; }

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
    [Newtonsoft.Json.JsonIgnore] // a back link: saving a tree would loop
    public IProductInfoDTOBase<ProductInfoExcelDTO>? ParentProductInfo { get; set; }

    /// <summary>
    /// 子级影响项目集合
    /// </summary>
    public ObservableCollection<ProductInfoExcelDTO> ProductInfoDTOs { get; set; } = [];

    /// <summary>
    /// 是否选中（用于UI绑定）
    /// </summary>
    public bool IsItemSelected { get; set; } = false;

    /// <summary>
    /// 修订版本
    /// </summary>
    public string? Revision { get; set; }

    /// <summary>
    /// 定义
    /// </summary>
    public string? Definition { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string? Nomenclature { get; set; }

    /// <summary>
    /// 来源
    /// </summary>
    public string? Source { get; set; }

    /// <summary>
    /// 添加或更新属性（根据key）
    /// </summary>
    public void AddProperty(string key, string value)
    {
        // Keys are compared with ordinal, case-sensitive equality. If a key is already present,
        // only its first entry is updated and no new entry is added.
        var existing = this.PropertyKeyValues?.FirstOrDefault(x => x.Key == key);
        if (existing != null)
        {
            existing.Value = value;
            return;
        }

        // PropertyKeyValues is created here on first use. The lookup above uses ?. so that a null list
        // counts as "not found" rather than throwing.
        if (this.PropertyKeyValues == null)
        {
            this.PropertyKeyValues = [];
        }
        this.PropertyKeyValues.Add(new PropertyKeyValue { Key = key, Value = value });
    }

    /// <summary>
    /// 删除指定key的属性
    /// </summary>
    public void RemoveProperty(string key)
    {
        if (this.PropertyKeyValues == null)
        {
            return;
        }

        // Only the first entry with this key is removed. Any later duplicates stay in the list.
        var existing = this.PropertyKeyValues.FirstOrDefault(x => x.Key == key);
        if (existing != null)
        {
            _ = this.PropertyKeyValues.Remove(existing);
        }
    }

    /// <summary>
    /// 删除所有属性
    /// </summary>
    public void ClearProperty()
    {
        // When PropertyKeyValues is null this does nothing. Otherwise the same collection instance is
        // kept and emptied, so UI bindings to it stay attached.
        this.PropertyKeyValues?.Clear();
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public ProductInfoExcelDTO()
    {
    }

    /// <summary>
    /// 解析RGB颜色字符串
    /// </summary>
    /// <param name="rgbString">"R,G,B"格式的字符串</param>
    private static Color ParseRgbString(string? rgbString)
    {
        // Null, empty or whitespace-only input gives Color.Empty instead of throwing.
        if (string.IsNullOrWhiteSpace(rgbString))
        {
            return Color.Empty;
        }

        // Exactly three comma-separated parts are required. "1,2" and "1,2,3,4" both give
        // Color.Empty.
        var parts = rgbString.Split(',');
        if (parts.Length != 3)
        {
            return Color.Empty;
        }

        // Each part is trimmed before parsing, so " 12, 34 ,56" gives (12,34,56). A non-integer
        // part such as "a" gives Color.Empty.
        if (int.TryParse(parts[0].Trim(), out var r) &&
            int.TryParse(parts[1].Trim(), out var g) &&
            int.TryParse(parts[2].Trim(), out var b))
        {
            // Each component must be between 0 and 255 for Color.FromArgb. Alpha is always 255.
            return Color.FromArgb(r, g, b);
        }

        return Color.Empty;
    }
}
