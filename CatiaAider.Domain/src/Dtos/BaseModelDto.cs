/*
 * Declares the bindable counterparts of the cached entities. Each DTO inherits the SN key from
 * BaseModel and INotifyPropertyChanged from BaseModelDto. Only properties with a backing field and
 * a setter that calls RaisePropertyChanged tell a bound view about a change; auto-properties
 * change silently. Flags that the entities keep as text are typed bool here. MyConfigModelDto and
 * SetColorConfigModelDto carry extra members that have no matching entity column.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CatiaAider.Domain.Context;

namespace CatiaAider.Domain.Dtos
{
    /// <summary>
    /// Derives from the entity base so that SN carries across by name when AutoMapper maps in
    /// either direction.
    /// </summary>
    public class BaseModelDto : BaseModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted. The setters below pass nameof explicitly, which yields the same string.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers PropertyChanged is null and the ?. skips the call, so setters
            // work before any view binds and inside constructors.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// IsSelected, IsEnable, Visibility and FontWeight notify, so a bound row updates when they
    /// change. ExtractItemName, IsCnUI, IsDefault and Index do not notify.
    /// </summary>
    public class BomItemModelDto : BaseModelDto
    {
        private bool isSelected;

        private bool isEnable;

        private string visibility;

        private string fontWeight;

        public string ExtractItemName { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // The event is raised on every assignment, even when the new value equals the old
                // one.
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsEnable
        {
            get => isEnable;
            set
            {
                isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
            }
        }

        public bool IsCnUI { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Held as text rather than as a WPF enum, matching the entity column of the same name, so
        /// no conversion is needed when mapping.
        /// </summary>
        public string Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                RaisePropertyChanged(nameof(Visibility));
            }
        }

        public string FontWeight
        {
            get => fontWeight;
            set
            {
                fontWeight = value;
                RaisePropertyChanged(nameof(FontWeight));
            }
        }

        public int Index { get; set; }
    }

    /// <summary>
    /// Only ThroughHoleColorHex notifies. Changes to the other three colours reach a binding only
    /// if it reads them again.
    /// </summary>
    public class HoleColorModelDto : BaseModelDto
    {
        // 通孔颜色
        private string throughHoleColorHex;

        public string ThroughHoleColorHex
        {
            get => throughHoleColorHex;
            set
            {
                throughHoleColorHex = value;
                RaisePropertyChanged(nameof(ThroughHoleColorHex));
            }
        }

        // 销孔颜色
        public string PinColorHex { get; set; }

        // 螺纹孔颜色
        public string ThreadColorHex { get; set; }

        // 沉头孔颜色
        public string CounterboredColorHex { get; set; }
    }

    /// <summary>
    /// Has the same members as HoleDimensionTemplateModel, so the profile maps it by name. Only the
    /// four flags differ in type: bool here, text in the entity. No property here raises
    /// PropertyChanged.
    /// </summary>
    public class HoleDimensionTemplateDto : BaseModelDto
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

        // 孔深限制类型
        public int HoleLimitType { get; set; }

        public bool IsContinued { get; set; }

        // 是否创建沉头
        public bool IsCounterboredHeaderCreated { get; set; }

        // Colours in WPF's text form, "#AARRGGBB".
        public string ThroughHoleColor { get; set; }

        public string PinHoleColor { get; set; }

        public string ThreadHoleColor { get; set; }

        public string CounterboredColor { get; set; }

        // 孔组名称
        public string HoleSetName { get; set; }

        public bool IsSpecificHoleType { get; set; }

        public bool IsSpecificHolePartType { get; set; }

        // 显示顺序（从 1 起）
        public int DisplaySequence { get; set; }
    }

    /// <summary>
    /// Declares the same members as MatchInfoModel in a different order. AutoMapper matches by
    /// name, so the order has no effect.
    /// </summary>
    public class MatchInfoModelDto : BaseModelDto
    {
        public string Designation { get; set; }

        public double HoleMiniD { get; set; }

        public double HoleMaxD { get; set; }

        public double ThreadMiniD { get; set; }

        public double ThreadMaxD { get; set; }

        public double HeaderDiameter { get; set; }

        public double HeaderDepth { get; set; }

        public double StandardThroughHoleD { get; set; }

        public double StandardThreadD { get; set; }
    }

    public class MyConfigModelDto : BaseModelDto
    {
        public string PropName { get; set; }

        public string PropValue { get; set; }

        /// <summary>
        /// The key (SN) under the name the config API uses. Written after SN, so that reading the
        /// API's answer back sets the key from Id.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Order = 1)]
        public int Id { get => SN; set => SN = value; }

        /// <summary>
        /// IsDeleted, IsSelected and UpdatedDate have no column in MyConfigModel and are dropped
        /// when a dto is mapped to the entity.
        /// </summary>
        public bool IsDeleted { get; set; }

        public bool IsSelected { get; set; }

        public DateTime UpdatedDate { get; set; }
    }

    /// <summary>
    /// Plain copy of Part3DParameterModel that raises no PropertyChanged, so bound controls are not
    /// told when a single value changes.
    /// </summary>
    public class Part3DParameterModelDto : BaseModelDto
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

    /// <summary>
    /// 属性模型
    /// </summary>
    public class PropertyModelDto : BaseModelDto
    {
        private string name;

        private string series;

        /// <summary>
        /// 属性名称
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 属性系列（分组名称）
        /// </summary>
        public string Series
        {
            get => series;
            set
            {
                series = value;
                RaisePropertyChanged(nameof(Series));
            }
        }

        /// <summary>
        /// 属性集合（键值对）
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Gives every newly built dto a non-null, empty dictionary and a group name. Series goes
        /// through its setter, but no handler can be attached yet.
        /// </summary>
        public PropertyModelDto()
        {
            Properties = new System.Collections.Generic.Dictionary<string, string>();
            Series = "无分组";
        }
    }

    /// <summary>
    /// Only ColorHex notifies. Diameter, PositiveHex, ReverseHex, OriginalValue and Job exist only
    /// on the dto and are not stored in SetColorConfigModel.
    /// </summary>
    public class SetColorConfigModelDto : BaseModelDto
    {
        private string colorHex;

        public string Name { get; set; }

        /// <summary>
        /// Notifies, so that a colour changed through the colour dialog reaches the preset's button.
        /// </summary>
        public string ColorHex
        {
            get => colorHex;
            set
            {
                colorHex = value;
                RaisePropertyChanged(nameof(ColorHex));
            }
        }

        public string ButtonContent { get; set; }

        /// <summary>
        /// A row of the colour-by-hole-diameter table (kept as JSON): the diameter and the colours of
        /// holes drilled in the positive and in the reverse direction.
        /// </summary>
        public double Diameter { get; set; }

        public string PositiveHex { get; set; }

        public string ReverseHex { get; set; }

        public string OriginalValue { get; set; }

        public string Job { get; set; }

        /// <summary>
        /// For deserialising (System.Text.Json) and mapping.
        /// </summary>
        public SetColorConfigModelDto()
        {
        }

        /// <summary>
        /// ColorHex is assigned through its property, so its event fires, but no handler can be
        /// attached during construction.
        /// </summary>
        public SetColorConfigModelDto(string name, string colorHex, string buttonContent)
        {
            Name = name;
            ColorHex = colorHex;
            ButtonContent = buttonContent;
        }
    }
}
