/*
 * Defines the Entity Framework Core entities kept in the local cache and the DbContext that
 * exposes one table for each entity through its DbSet properties. Every entity derives from
 * BaseModel, whose SN is the key of each table. Several entities keep flags as text where their
 * DTO counterparts use bool. Values move between the two forms through the AutoMapper profile. The
 * context gets its provider and connection only from the options passed to its constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace CatiaAider.Domain.Context
{
    /// <summary>
    /// 本地缓存对象
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// Code First 需要的主键
        /// </summary>
        [Key]
        public int SN { get; set; }
    }

    /// <summary>
    /// One row of the BOM extraction list. IsSelected, IsEnable, IsCnUI and IsDefault are text
    /// here, although BomItemModelDto holds them as bool.
    /// </summary>
    public class BomItemModel : BaseModel
    {
        public string ExtractItemName { get; set; }

        public string IsSelected { get; set; }

        public string IsEnable { get; set; }

        public string FontWeight { get; set; }

        public string IsCnUI { get; set; }

        public string IsDefault { get; set; }

        public string Visibility { get; set; }

        public int Index { get; set; }
    }

    /// <summary>
    /// EF Core maps each DbSet below to a table, with the [Key] on BaseModel.SN as the primary key
    /// of every one. Because SN is an int key, EF Core by convention generates it on insert when it
    /// is left at 0.
    /// </summary>
    public class CatiaAiderDataContext : DbContext
    {
        /// <summary>
        /// The context sets no provider or connection itself, so it can only be used with options
        /// that the caller has configured.
        /// </summary>
        public CatiaAiderDataContext(DbContextOptions<CatiaAiderDataContext> options)
            : base(options)
        {
        }

        public string DbPath { get; set; }

        public DbSet<MatchInfoModel> MatchInfoModels { get; set; }

        public DbSet<Part3DParameterModel> Part3DParameterModels { get; set; }

        public DbSet<MyConfigModel> MyConfigModels { get; set; }

        public DbSet<HoleColorModel> HoleColorModels { get; set; }

        public DbSet<SetColorConfigModel> SetColorConfigModels { get; set; }

        /// <summary>
        /// Unlike the other sets, these rows cannot be mapped by name alone, because the Properties
        /// column is JSON text.
        /// </summary>
        public DbSet<PropertyModel> PropertyModels { get; set; }

        public DbSet<BomItemModel> BomItemModels { get; set; }

        public DbSet<HoleDimensionTemplateModel> HoleDimensionTemplateModels { get; set; }
    }

    /// <summary>
    /// 孔穿透显示配置模型
    /// </summary>
    public class HoleColorModel : BaseModel
    {
        public string ThroughHoleColorHex { get; set; }

        public string PinColorHex { get; set; }

        public string ThreadColorHex { get; set; }

        public string CounterboredColorHex { get; set; }
    }

    /// <summary>
    /// Mirrors HoleDimensionTemplateDto one property for one property, so AutoMapper can map it by
    /// name in both directions.
    /// </summary>
    public class HoleDimensionTemplateModel : BaseModel
    {
        // 布局类型
        public string LayoutGroup { get; set; }

        // 规格名称
        public string Designation { get; set; }

        // 距侧边距离
        public double DistanceToSideEdge { get; set; }

        // 距始边距离
        public double DistanceToStartEdge { get; set; }

        // 通孔直径
        public double ThroughHoleDiameter { get; set; }

        // 销孔直径
        public double PinHoleDiameter { get; set; }

        // 螺纹孔直径
        public double ThreadHoleDiameter { get; set; }

        // 沉头孔直径
        public double CounterboredHeaderDiameter { get; set; }

        // 沉头孔深度
        public double CounterboredHeaderDepth { get; set; }

        // 孔距
        public double HoleSpace { get; set; }

        // 起始偏移
        public double SpaceOnStartDirection { get; set; }

        // 两列孔距
        public double EuropSpace { get; set; }

        public int HoleLimitType { get; set; }

        // Flags are stored as text ("True"/"False"), as BaseService.MergeDto writes them.
        public string IsContinued { get; set; }

        public string IsCounterboredHeaderCreated { get; set; }

        /// <summary>
        /// This and the three colour columns below hold the same strings as the matching dto
        /// properties, copied without conversion in either direction.
        /// </summary>
        public string ThroughHoleColor { get; set; }

        public string PinHoleColor { get; set; }

        public string ThreadHoleColor { get; set; }

        public string CounterboredColor { get; set; }

        public string HoleSetName { get; set; }

        public string IsSpecificHoleType { get; set; }

        public string IsSpecificHolePartType { get; set; }

        public int DisplaySequence { get; set; }
    }

    /// <summary>
    /// 高级开口预设栏实时匹配的数据
    /// </summary>
    public class MatchInfoModel : BaseModel
    {
        public string Designation { get; set; }

        public double HoleMaxD { get; set; }

        public double HoleMiniD { get; set; }

        public double ThreadMaxD { get; set; }

        public double ThreadMiniD { get; set; }

        public double HeaderDiameter { get; set; }

        public double HeaderDepth { get; set; }

        public double StandardThroughHoleD { get; set; }

        public double StandardThreadD { get; set; }
    }

    /// <summary>
    /// Both the name and the value are text, so numeric or flag settings are kept in their string
    /// form.
    /// </summary>
    public class MyConfigModel : BaseModel
    {
        public string PropName { get; set; }

        public string PropValue { get; set; }
    }

    /// <summary>
    /// Only Name, ColorHex and ButtonContent are stored besides SN. Diameter, PositiveHex,
    /// ReverseHex, OriginalValue and Job on SetColorConfigModelDto have no column here.
    /// </summary>
    public class SetColorConfigModel : BaseModel
    {
        public string Name { get; set; }

        public string ColorHex { get; set; }

        public string ButtonContent { get; set; }
    }

    /// <summary>
    /// Properties holds the dto's dictionary as JSON text.
    /// </summary>
    public class PropertyModel : BaseModel
    {
        public string Name { get; set; }

        /// <summary>
        /// The "无分组" default is set only by PropertyModelDto's constructor. This column has no
        /// default of its own.
        /// </summary>
        public string Series { get; set; }

        public string Properties { get; set; }
    }

    /// <summary>
    /// 提供细节元件3D面板UI输出数据
    /// </summary>
    public class Part3DParameterModel : BaseModel
    {
        // 规格名称
        public string Designation { get; set; }

        // 3D 面板半径
        public double Radius { get; set; }

        // 3D 面板长度
        public double Length { get; set; }

        public double Cs1 { get; set; }

        public double Cs2 { get; set; }

        public double Cs3 { get; set; }

        public double Cs4 { get; set; }

        public double Cs5 { get; set; }

        public double Cs6 { get; set; }

        public double Cs7 { get; set; }

        // 弹簧垫厚度
        public double SpringPadThickness { get; set; }

        public double Cs9 { get; set; }

        public double Cs10 { get; set; }

        // 平垫圈内径
        public double FlatpadInDia { get; set; }

        // 平垫圈厚度
        public double FlatpadThickness { get; set; }

        // 平垫圈外径
        public double FlatpadOutDia { get; set; }

        // 细节类型
        public string PartType { get; set; }
    }
}
