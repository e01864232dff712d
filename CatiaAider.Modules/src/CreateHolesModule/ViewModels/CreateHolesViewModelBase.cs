/*
 * Holds the bindable state behind the hole-creation page: the colour-template commands and list,
 * the chosen template, one colour per hole type (through, pin, thread, counterbored), and the
 * spacing and diameter inputs. CreateHolesModuleViewModel derives from this class and fills
 * CounterboredModels from the match-info store in its FinalAction. The layout inputs carry
 * NotEmptyRule and NumberFloatRule attributes, which the validation base reads.
 * SetHoleColorModelToView is the only behaviour here, and it moves a template's colours into the
 * view.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using System.Windows.Xaml.Mvvm;

using Prism.Commands;

using CatiaAider.Domain.Dtos;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// CreateHolesModuleViewModel 的类名及命名空间均不可更改，否则会影响命令绑定
    /// </summary>
    public abstract class CreateHolesViewModelBase : MyBindableBase
    {
        /// <summary>
        /// 颜色管理导入子窗口关闭命令
        /// </summary>
        public DelegateCommand<string> OpenColorInputDialogCommand { get; set; }

        /// <summary>
        /// 孔类颜色订阅模板新增命令
        /// </summary>
        public DelegateCommand AddHoleColorTemplateCommand { get; set; }


        /// <summary>
        /// 孔类颜色订阅模板修改命令
        /// </summary>
        public DelegateCommand ModifyHoleColorTemplateCommand { get; set; }

        /// <summary>
        /// 孔类颜色订阅模板删除命令
        /// </summary>
        public DelegateCommand DeleteHoleColorTemplateCommand { get; set; }

        /// <summary>
        /// 通孔、销钉孔、螺线孔、沉孔等参数匹配
        /// 从数据库中检索与当前视图中颜色接近的值，并返回符合条件的集合
        /// </summary>
        public ObservableCollection<MatchInfoModelDto> CounterboredModels { get; set; }

        /// <summary>
        /// 孔类颜色订阅模板类型
        /// </summary>
        public int SelectedHoleColorModelSN { get; set; }

        /// <summary>
        /// 孔类颜色订阅模板
        /// </summary>
        public HoleColorModelDto SelectedHoleColorTemplate { get; set; }

        /// <summary>
        /// 孔类颜色订阅模板集合
        /// </summary>
        public ObservableCollection<HoleColorModelDto> HoleColorTemplates { get; set; }

        /// <summary>
        /// 通孔颜色
        /// </summary>
        public string ThroughHoleColorHex { get; set; }
        /// <summary>
        /// The through-hole colour as a System.Drawing.Color, kept beside the hex string above;
        /// SetHoleColorModelToView sets only the hex string and leaves this value unchanged.
        /// </summary>
        public Color ThroughHoleColor { get; set; }

        /// <summary>
        /// 销钉孔颜色
        /// </summary>
        public string PinColorHex { get; set; }
        /// <summary>
        /// The pin-hole colour as a Color; like the other Color properties, it is not updated when
        /// a template is applied.
        /// </summary>
        public Color PinColor { get; set; }

        /// <summary>
        /// 螺纹孔颜色
        /// </summary>
        public string ThreadColorHex { get; set; }
        /// <summary>
        /// The thread-hole colour as a Color, beside ThreadColorHex.
        /// </summary>
        public Color ThreadColor { get; set; }

        /// <summary>
        /// 沉孔颜色
        /// </summary>
        public string CounterboredColorHex { get; set; }
        /// <summary>
        /// The counterbored-hole colour as a Color, beside CounterboredColorHex.
        /// </summary>
        public Color CounterboredColor { get; set; }

        /// <summary>
        /// 起始方向间距
        /// </summary>
        [NumberFloatRule(null)]
        [NotEmptyRule(null)]
        public double SpaceOnStartDirection { get; set; }

        /// <summary>
        /// 沉孔规格
        /// </summary>
        public string CounterboredDimension { get; set; }

        /// <summary>
        /// 孔间距
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double HoleSpace { get; set; }

        /// <summary>
        /// 沉孔头部直径
        /// </summary>
        public double CounterboredHeaderDiameter { get; set; }

        /// <summary>
        /// 沉孔头部深度
        /// </summary>
        public double CounterboredHeaderDepth { get; set; }

        /// <summary>
        /// 通孔直径
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double ThroughHoleDiameter { get; set; }

        /// <summary>
        /// 销钉孔直径
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double PinHoleDiameter { get; set; }

        /// <summary>
        /// 螺纹孔直径
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double ThreadHoleDiameter { get; set; }

        /// <summary>
        /// 到起始边距离
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double DistanceToStartEdge { get; set; }

        /// <summary>
        /// 到侧边距离
        /// </summary>
        [NotEmptyRule(null)]
        [NumberFloatRule(null)]
        public double DistanceToSideEdge { get; set; }

        /// <summary>
        /// Applies a stored colour template to the view by copying its four hex colour strings. A
        /// null argument throws on the first read. No other template fields are copied, and
        /// SelectedHoleColorTemplate and SelectedHoleColorModelSN are left as they were.
        /// </summary>
        protected void SetHoleColorModelToView(HoleColorModelDto holeColorModelInView)
        {
            // The strings are copied unchanged with no parsing, so whatever hex text the template
            // holds, even an empty string, reaches the view.
            ThroughHoleColorHex = holeColorModelInView.ThroughHoleColorHex;
            PinColorHex = holeColorModelInView.PinColorHex;
            ThreadColorHex = holeColorModelInView.ThreadColorHex;
            CounterboredColorHex = holeColorModelInView.CounterboredColorHex;
        }
    }
}
