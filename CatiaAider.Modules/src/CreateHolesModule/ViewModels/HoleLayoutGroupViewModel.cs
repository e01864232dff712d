/*
 * Holds the editable hole-set settings for one layout group. They are filled from the selected
 * HoleDimensionTemplateDto and written back through ToDto. Choosing a template copies its numbers
 * into text properties for the editor, informs the global environment, reads the CATIA part and
 * then refreshes every binding at once. The IHoleSetContext members parse that text into doubles,
 * and the letters of LayoutGroup decide which editors and previews are visible. InitCommands must
 * run before HookParentChanges, and FinalAction saves each template's list position through
 * SaveTemplateOrder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CatiaAider.Domain.Dtos;
using CatiaAider.Infrastrcture.Contracts.Catia;
using CatiaAider.UserControls.Controls.CreateHole;
using CatiaAider.UserControls.Controls.CreateHole.Models;
using CatiaAider.UserControls.Utils.Extensions;
using INFITF;
using MECMOD;
using PARTITF;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Services.Dialogs;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using System.Windows.Xaml.Models;
using CatiaAider.Compos.Contracts.Services;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaAider.Shared.Aw;
using CatiaAider.Shared.Contracts;
using CatiaAider.UserControls.Common;
using CatiaAider.UserControls.Controls.CreateHole.Services;
using Color = System.Drawing.Color;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// 某一个布局分组的孔组配置
    /// 职责：
    /// 1. 这个分组下孔组的模板集合以及当前选中模板
    /// 2. 模板的拖拽重排和持久化（SaveTemplateOrder）
    /// 3. 当前模板下的所有孔组配置（HoleSpace、SpaceOnStartDirection、...，以及各种细节参数）
    /// 4. 创建孔的命令（CreateHoleByEdgeAndFaceCommand）
    /// 5. 与父视图的联动（HookParentChanges、EnsureDimensionsValid）
    /// </summary>
    public partial class HoleLayoutGroupViewModel : MyBindableBase, IHoleSetContext
    {
        /// <summary>
        /// Backing field for SelectedTemplate. It is assigned even when the new value is null, and
        /// in that case the dimension fields keep the previous template's values.
        /// </summary>
        private HoleDimensionTemplateDto _selectedTemplate;
        private string _spaceOnStartDirection;
        private string _holeSpace;
        /// <summary>
        /// Backs CounterboredHeaderDiameter, even though the field name speaks of a hole diameter.
        /// </summary>
        private string _counterboredHoleDiameter;
        private string _counterboredHeaderDepth;
        private string _counterboredDimension;
        private string _throughHoleDiameter;
        private string _pinHoleDiameter;
        private string _threadHoleDiameter;
        private string _distanceToStartEdge;
        private string _distanceToSideEdge;
        private string holeSetModelDesignation;
        private string _europSpace;
        private bool _isPHGHPRevers;
        private bool _isDimEditorExpanded;
        private bool _isPHPBtnAnimate;
        private bool _isSingleHoleBtnAnimate;
        private bool _isHPHHPHBtnAnimate;
        private bool _isHHBtnAnimate;
        private bool _isPHPHBtnAnimate;
        private bool _isHPHPBtnAnimate;
        private bool _isEuropBtnAnimate;
        private bool _isThreadHole;
        private bool _isCounterbored;
        private int _holeLimitType;
        private bool _isContinued;
        private Color throughHoleColor;
        private Color pinColor;
        private Color threadColor;
        private Color counterboredColor;
        private RectPatternModel _rectPatten;
        private Reference _endPlanRef;
        private List<Hole> _createdHoles;
        private Part _holePart;
        /// <summary>
        /// Created on the first read of CreatedHoleOwners with the part active at that moment, then
        /// returned unchanged on every later read.
        /// </summary>
        private List<Part> _createdHoleOwners;
        private bool _isTwoPartMode;
        private bool _isSecondPartCounterbored;

        // —— 标识 & 模板相关 ——

        public string LayoutGroup { get; }

        /// <summary>
        /// The ordered templates of this group. The position of each item, counted from one, is
        /// what SaveTemplateOrder stores as its DisplaySequence.
        /// </summary>
        public ObservableCollection<HoleDimensionTemplateDto> Templates { get; set; }

        public HoleDimensionTemplateDto SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                _selectedTemplate = value;
                // A null selection stops here. The field is cleared, but the editor text, HolePart
                // and the global selection stay as the previous template left them, and no change
                // is raised.
                if (_selectedTemplate == null)
                    return;

                // 全局配置
                GlobalEnvironments.OnHoleTemplateSelected(_selectedTemplate);
                // The cast throws InvalidCastException when the helper returns anything other than
                // a Part, which leaves every dimension below unchanged; a null result only clears
                // HolePart.
                this.HolePart = (Part)CatiaHelper.GetCatiaPartBrdyOfSelectedHole();
                // Numbers are copied as text through ToString, so a template HoleSpace of 25 shows
                // as "25". The IHoleSetContext getters and ToDto parse the text back into doubles.
                HoleSpace = (_selectedTemplate).HoleSpace.ToString();
                SpaceOnStartDirection = ((HoleDimensionTemplateDto)value).SpaceOnStartDirection.ToString();
                ThroughHoleDiameter = ((HoleDimensionTemplateDto)value).ThroughHoleDiameter.ToString();
                PinHoleDiameter = ((HoleDimensionTemplateDto)value).PinHoleDiameter.ToString();
                ThreadHoleDiameter = ((HoleDimensionTemplateDto)value).ThreadHoleDiameter.ToString();
                DistanceToSideEdge = ((HoleDimensionTemplateDto)value).DistanceToSideEdge.ToString();
                DistanceToStartEdge = _selectedTemplate.DistanceToStartEdge.ToString();
                HoleSetModelDesignation = _selectedTemplate.Designation;
                EuropSpace = _selectedTemplate.EuropSpace.ToString();
                HoleLimitType = ((HoleDimensionTemplateDto)value).HoleLimitType;
                IsContinued = ((HoleDimensionTemplateDto)value).IsContinued;
                IsCounterbored = (_selectedTemplate).IsCounterboredHeaderCreated;
                CounterboredHeaderDiameter = (_selectedTemplate).CounterboredHeaderDiameter.ToString();
                CounterboredHeaderDepth = (_selectedTemplate).CounterboredHeaderDepth.ToString();
                // Template colors are converted to System.Drawing.Color for the preview, and the
                // Hex properties raised below read these converted values.
                ThroughHoleColor = CommonColors.ConvertFromWindowColorToSystemColor(
                                                    ((HoleDimensionTemplateDto)value).ThroughHoleColor);
                PinColor = CommonColors.ConvertFromWindowColorToSystemColor(
                                                    ((HoleDimensionTemplateDto)value).PinHoleColor);
                ThreadColor = CommonColors.ConvertFromWindowColorToSystemColor(
                                                    ((HoleDimensionTemplateDto)value).ThreadHoleColor);
                CounterboredColor = CommonColors.ConvertFromWindowColorToSystemColor(
                                                    ((HoleDimensionTemplateDto)value).CounterboredColor);
                // Computed properties have no setter that could raise their own change, so they
                // are named here after the values they read have been assigned.
                RaisePropertyChanged(nameof(ThroughHoleColorHex));
                RaisePropertyChanged(nameof(PinColorHex));
                RaisePropertyChanged(nameof(ThreadColorHex));
                RaisePropertyChanged(nameof(CounterboredColorHex));
                RaisePropertyChanged(nameof(DimensionColorHex));
                RaisePropertyChanged(nameof(ShowThroughHole));
                RaisePropertyChanged(nameof(ShowCounterbored));
                RaisePropertyChanged(nameof(ShowThreadHole));
                // The dimension setters raise nothing, so every binding of the group reads it again.
                RaisePropertyChanged(string.Empty);
            }
        }

        // —— 模板排序保存 ——

        private void MergeDropUpdateToStorage(HoleDimensionTemplateDto c)
        {
            // Gives each template the DisplaySequence of its one-based position, matched in
            // storage by SN, so a list dragged into C, A, B stores C=1, A=2, B=3. A null Templates
            // throws NullReferenceException here, because the ! operator does not guard against
            // null.
            foreach (var each in Templates!)
            {
                // IndexOf returns the first equal item, so a template present twice gets the first
                // position for both entries. The list is also scanned once for every template.
                var update = holeDimensionInvoker.Update(
                    m => m.SN == each.SN,
                    u => u.WithUpdate(
                        x => x.DisplaySequence,
                        m => this.Templates!.IndexOf(each) + 1));

                // A default result is skipped before any of its members are read, so no
                // notification goes out for that template.
                if (update == default)
                    continue;

                // Only updates whose extended storage succeeded are reported to
                // MediatorStorageExtend, together with the before and after data and a description
                // naming this method.
                if (update.ExtendStorageSuccessfull)
                {
                    MediatorStorageExtend.NotifyRemoteStorageOperationInfo(
                        before: update.BeforeData,
                        after: update.AfterData,
                        actionDesp: "拖拽单个孔组模板排序[由HoleLayoutGroupViewModel-MergeDropUpdateToStorage执行]"
                    );
                }
            }
        }

        /// <summary>
        /// Stores the current order of Templates in the same way as MergeDropUpdateToStorage, with
        /// one update per template and a description naming this method. Because FinalAction calls
        /// it, the order on screen at the last patch is the one saved.
        /// </summary>
        public void SaveTemplateOrder()
        {
            foreach (var each in Templates!)
            {
                // Each template gets its position plus one, so the first gets 1 and an empty
                // collection writes nothing.
                var update = holeDimensionInvoker.Update(
                    m => m.SN == each.SN,
                    u => u.WithUpdate(
                        x => x.DisplaySequence,
                        m => Templates.IndexOf(each) + 1));

                if (update == default)
                    continue;

                if (update.ExtendStorageSuccessfull)
                {
                    MediatorStorageExtend.NotifyRemoteStorageOperationInfo(
                        before: update.BeforeData,
                        after: update.AfterData,
                        actionDesp: "拖拽模板后统一保存模板排序[由SaveTemplateOrder执行]"
                    );
                }
            }
        }
       
        /// <summary>
        /// The dimension text properties assign their field and raise nothing. A change made here
        /// or through an IHoleSetContext setter reaches the bindings only when SelectedTemplate or
        /// another call refreshes them all.
        /// </summary>
        [NotEmptyRule]
        [NumberFloatRule]
        public string SpaceOnStartDirection
        {
            get => _spaceOnStartDirection;
            set
            {
                _spaceOnStartDirection = value;
            }
        }
        /// <summary>
        /// Its editor is shown only when LayoutGroup contains p, h, a or A (see
        /// ShowHoleSpaceEditor).
        /// </summary>
        [NumberFloatRule]
        [NotEmptyRule]
        public string HoleSpace
        {
            get => _holeSpace;
            set
            {
                _holeSpace = value;
            }
        }

        public string CounterboredHeaderDiameter
        {
            get => this._counterboredHoleDiameter;
            set
            {
                this._counterboredHoleDiameter = value;
                
            }
        }

        public string CounterboredHeaderDepth
        {
            get => this._counterboredHeaderDepth;
            set
            {
                this._counterboredHeaderDepth = value;
                
            }
        }

        /// <summary>
        /// 沉告深度 或者 沉孔距离
        /// </summary>
        public string CounterboredDimension
        {
            // SelectedTemplate does not fill it and ToDto does not write it, so its text exists
            // only in this view model.
            get => this._counterboredDimension;
            set
            {
                this._counterboredDimension = value;
            }
        }

        /// <summary>
        /// Parsed with rounding by the IHoleSetContext getter but without rounding in ToDto, so the
        /// same text can give two different numbers on those paths.
        /// </summary>
        [NotEmptyRule]
        [NumberFloatRule]
        public string ThroughHoleDiameter
        {
            get => _throughHoleDiameter;
            set
            {
                _throughHoleDiameter = value;
            }
        }

        [NotEmptyRule]
        [NumberFloatRule]
        public string PinHoleDiameter
        {
            get => _pinHoleDiameter;
            set
            {
                _pinHoleDiameter = value;
                
            }
        }
        [NumberFloatRule]
        [NotEmptyRule]
        public string ThreadHoleDiameter
        {
            get => _threadHoleDiameter;
            set
            {
                _threadHoleDiameter = value;
                
            }
        }
        [NumberFloatRule]
        [NotEmptyRule]
        public string DistanceToStartEdge
        {
            get => this._distanceToStartEdge;
            set
            {
                this._distanceToStartEdge = value;
                
            }
        }
        [NotEmptyRule]
        [NumberFloatRule]
        public string DistanceToSideEdge
        {
            get => _distanceToSideEdge;
            set
            {
                _distanceToSideEdge = value;
                
            }
        }

        /// <summary>
        /// 用于外部判断不同孔组的尺寸是否有效的属性，而实际孔创建直接用下层的字段
        /// </summary>
        public bool EnsureDimensionsValid()
        {
            // Returns true for every group whatever the text holds, so a caller that checks it
            // always continues.
            return true;
        }
        /// <summary>
        /// Filled from the template's Designation and written back as Designation by ToDto.
        /// </summary>
        [NotEmptyRule]
        public string HoleSetModelDesignation
        {
            get => holeSetModelDesignation;
            set
            {
                holeSetModelDesignation = value;
            }
        }
        /// <summary>
        /// Shows "N/A" while no layout diagram is selected, which is the same state in which
        /// IsViewEnabled is false.
        /// </summary>
        public string LayoutDiagramDescription => this.selectedLayoutDiagram == null
                                                        ? "N/A"
                                                        : selectedLayoutDiagram.Description;
        /// <summary>
        /// Visible when LayoutGroup has any of p, h, a or A. "php" shows this editor, while "zz"
        /// hides it and shows the Europ editor instead, since ShowEuropSpaceEditor tests the same
        /// letters with the results swapped.
        /// </summary>
        public string ShowHoleSpaceEditor => this.LayoutGroup.ToCharArray().Any(r => r is 'p' or 'h' or 'a' or 'A')
                                                ? "visible"
                                                : "collapsed";
        /// <summary>
        /// Uses the same letter test as ShowHoleSpaceEditor, so these two editors are always shown
        /// or hidden together.
        /// </summary>
        public string ShowSpaceOnStartDirectionEditor => this.LayoutGroup.ToCharArray().Any(r => r is 'p' or 'h' or 'a' or 'A')
                                                            ? "visible"
                                                            : "collapsed";
        public string ShowEuropSpaceEditor => this.LayoutGroup.ToCharArray().Any(r => r is 'p' or 'h' or 'a' or 'A')
                                                ? "collapsed"
                                                : "visible";
        /// <summary>
        /// Depends on IsThreadHole, whose setter raises nothing, so this value refreshes only when
        /// all bindings are refreshed.
        /// </summary>
        public string ShowPinPreview => this.IsThreadHole ? "visible" : "collapsed";
        /// <summary>
        /// Shown only for a counterbored group that uses the Europ editor, and ShowCenterPreview
        /// covers the case without a counterbore. Both are collapsed when the group contains p, h,
        /// a or A.
        /// </summary>
        public string ShowRightColumnPreview => (IsCounterbored && ShowEuropSpaceEditor == "visible")
            ? "visible" : "collapsed";
        public string ShowCenterPreview => (!IsCounterbored && ShowEuropSpaceEditor == "visible")
            ? "visible" : "collapsed";
        public string EuropSpace
        {
            get => _europSpace;
            set
            {
                _europSpace = value;
            }
        }
        public bool IsPHGHPRevers
        {
            get => _isPHGHPRevers;
            set 
            {
                _isPHGHPRevers = value;
            }
        }
        public bool IsDimEditorExpanded
        {
            get => _isDimEditorExpanded;
            set
            {
                _isDimEditorExpanded = value;
            }
        }
        public DelegateCommand<string> CreateHoleByEdgeAndFaceCommand { get; set; }
        /// <summary>
        /// Like most plain properties here, the button animation flags store their value without
        /// raising a change.
        /// </summary>
        public bool IsPHPBtnAnimate
        {
            get => _isPHPBtnAnimate;
            set
            {
                _isPHPBtnAnimate = value;
            }
        }
        public bool IsSingleHoleBtnAnimate
        {
            get => _isSingleHoleBtnAnimate;
            set
            {
                _isSingleHoleBtnAnimate = value;
            }
        }
        public bool IsHPHHPHBtnAnimate
        {
            get => _isHPHHPHBtnAnimate;
            set
            {
                _isHPHHPHBtnAnimate = value;
            }
        }
        public bool IsHHBtnAnimate
        {
            get => _isHHBtnAnimate;
            set
            {
                _isHHBtnAnimate = value;
            }
        }
        public bool IsPHPHBtnAnimate
        {
            get => _isPHPHBtnAnimate;
            set
            {
                _isPHPHBtnAnimate = value;
            }
        }
        public bool IsHPHPBtnAnimate
        {
            get => _isHPHPBtnAnimate;
            set
            {
                _isHPHPBtnAnimate = value;
            }
        }
        public bool IsEuropBtnAnimate
        {
            get => _isEuropBtnAnimate;
            set
            {
                _isEuropBtnAnimate = value;
            }
        }

        public bool IsThreadHole
        {
            get => _isThreadHole;
            set
            {
                _isThreadHole = value;
            }
        }
        public bool IsCounterbored
        {
            get => _isCounterbored;
            set
            {
                _isCounterbored = value;
            }
        }
        
        /// <summary>
        /// Raises its own change, as IsContinued does, so OnOwnPropertyChanged (subscribed in
        /// HookParentChanges) sees edits to these two values but not edits to the text properties.
        /// </summary>
        public int HoleLimitType
        {
            get => _holeLimitType;
            set
            {
                _holeLimitType = value;
                RaisePropertyChanged();
            }
        }
        public bool IsContinued
        {
            get => _isContinued;
            set
            {
                _isContinued = value;
                RaisePropertyChanged();
            }
        }
       
        /// <summary>
        /// The color setters raise nothing, so the Hex properties refresh only through the explicit
        /// raises in SelectedTemplate or a refresh of all bindings.
        /// </summary>
        public Color ThroughHoleColor
        {
            get => throughHoleColor;
            set
            {
                throughHoleColor = value;
                
            }
        }
        public Color PinColor
        {
            get => pinColor;
            set
            {
                pinColor = value;
                
            }
        }
        public Color ThreadColor
        {
            get => threadColor;
            set
            {
                threadColor = value;
                
            }
        }
        public Color CounterboredColor
        {
            get => counterboredColor;
            set
            {
                counterboredColor = value;
                
            }
        }

        /// <summary>
        /// Raises a change only when the whole model is replaced.
        /// </summary>
        public RectPatternModel RectPatten
        {
            get => _rectPatten;
            set
            {
                _rectPatten = value;
                RaisePropertyChanged();
            }
        }
        public Reference EndPlanRef
        {
            get => _endPlanRef;
            set
            {
                _endPlanRef = value;

            }
        }
        /// <summary>
        /// 记录所有成功创建的孔
        /// </summary>
        public List<Hole> CreatedHoles
        {
            get => _createdHoles;
            set
            {
                _createdHoles = value;
                
            }
        }
        /// <summary>
        /// 正在编辑的Part
        /// </summary>
        public Part HolePart
        {
            get => _holePart;
            set
            {
                _holePart = value;
                
            }
        }
        /// <summary>
        /// 持有孔所在的Part
        /// </summary>
        public List<Part> CreatedHoleOwners => _createdHoleOwners ??= new List<Part> { MechanicalModeler.ActivateObject<Part>() };
        public bool IsTwoPartMode
        {
            get => _isTwoPartMode;
            set
            {
                _isTwoPartMode = value;
                
            }
        }
        /// <summary>
        /// Changing this flag refreshes ShowRightColumnPreview and ShowCenterPreview, whose values
        /// come from IsCounterbored and ShowEuropSpaceEditor.
        /// </summary>
        public bool IsSecondPartCounterbored
        {
            get => _isSecondPartCounterbored;
            set
            {
                _isSecondPartCounterbored = value;
                this.RaisePropertyChanged(nameof(ShowRightColumnPreview));
                this.RaisePropertyChanged(nameof(ShowCenterPreview));
            }
        }
        /// <summary>
        /// Resolved from the container on every read, not cached.
        /// </summary>
        public IEventAggregator EventAggregator => _container.Resolve<IEventAggregator>();
        /// <summary>
        /// 加工链路配对信息
        /// </summary>
        public void ReadHolePairInfo()
        {
        }

        // ========== IHoleSetContext 实现 ==========
        double IHoleSetContext.HoleDepth
        {
            // The depth lives on the page object, so a value set here goes straight into
            // _page.HoleDepth.
            get => _page.HoleDepth;
            set { _page.HoleDepth = value; }
        }
        double IHoleSetContext.ThroughHoleDiameter
        {
            get => CatiaHelper.ToDouble(ThroughHoleDiameter, rounded: true);
            // The value is stored with its fraction, so 6.6 is stored as "6.6". The same applies
            // to every setter below.
            set { ThroughHoleDiameter = value.ToString(); }
        }
        double IHoleSetContext.PinHoleDiameter
        {
            get => CatiaHelper.ToDouble(PinHoleDiameter, rounded: false);
            set { PinHoleDiameter = value.ToString(); }
        }
        double IHoleSetContext.ThreadHoleDiameter
        {
            get => CatiaHelper.ToDouble(ThreadHoleDiameter, rounded: false);
            set { ThreadHoleDiameter = value.ToString(); }
        }
        double IHoleSetContext.DistanceToStartEdge
        {
            get => CatiaHelper.ToDouble(DistanceToStartEdge, rounded: false);
            set { DistanceToStartEdge = value.ToString(); }
        }
        double IHoleSetContext.DistanceToSideEdge
        {
            get => CatiaHelper.ToDouble(DistanceToSideEdge, rounded: false);
            set { DistanceToSideEdge = value.ToString(); }
        }
        double IHoleSetContext.SpaceOnStartDirection
        {
            get => CatiaHelper.ToDouble(SpaceOnStartDirection, rounded: false);
            set { SpaceOnStartDirection = value.ToString(); }
        }

        double IHoleSetContext.HoleSpace
        {
            get => CatiaHelper.ToDouble(this.HoleSpace, rounded: false);
            set { HoleSpace = value.ToString(); }
        }
        double IHoleSetContext.CounterboredHeaderDiameter
        {
            get => CatiaHelper.ToDouble(CounterboredHeaderDiameter, rounded: false);
            set { CounterboredHeaderDiameter = value.ToString(); }
        }
        double IHoleSetContext.CounterboredHeaderDepth
        {
            get => CatiaHelper.ToDouble(CounterboredHeaderDepth, rounded: false);
            set { CounterboredHeaderDepth = value.ToString(); }
        }
        double IHoleSetContext.EuropSpace
        {
            // Like the other members, it parses the current text on every read, so a fresh edit is
            // seen even though no change was raised.
            get => CatiaHelper.ToDouble(EuropSpace, rounded: false);
            set { EuropSpace = value.ToString(); }
        }

        // Colors as hex strings
        public string ThroughHoleColorHex => ThroughHoleColor.ToHex();
        public string PinColorHex => PinColor.ToHex();
        public string ThreadColorHex => ThreadColor.ToHex();
        public string CounterboredColorHex => CounterboredColor.ToHex();
        /// <summary>
        /// Always the hex of pure yellow (255, 255, 0), after the same Windows-to-System color
        /// conversion that is used for template colors.
        /// </summary>
        public string DimensionColorHex => CommonColors.ConvertFromWindowColorToSystemColor(System.Windows.Media.Color.FromRgb(255, 255, 0)).ToHex();
        /// <summary>
        /// Each preview flag tests letters of LayoutGroup. For "pha", the through-hole and
        /// counterbore previews are visible and the thread preview is collapsed, because that one
        /// needs a z.
        /// </summary>
        public string ShowThroughHole => (LayoutGroup.Contains('p') || LayoutGroup.Contains('h')) ? "visible" : "collapsed";
        public string ShowCounterbored => (LayoutGroup.Contains('a') || LayoutGroup.Contains('A')) ? "visible" : "collapsed";
        public string ShowThreadHole => LayoutGroup.Contains('z') ? "visible" : "collapsed";

        /// <summary>
        /// HookParentChanges ties the template commands to this through ObservesCanExecute, so
        /// Prism re-evaluates them when a change for IsViewEnabled is raised.
        /// </summary>
        public bool IsViewEnabled => selectedLayoutDiagram != null;
        #region 创建孔的命令

        public DelegateCommand AddHoleDimensionTemplateCommand { get; protected set; }
        public DelegateCommand ModifyHoleDimensionTemplateCommand { get; protected set; }
        public DelegateCommand DeleteHoleDimensionTemplateCommand { get; protected set; }

        /// <summary>
        /// Takes the commands built by the owner. It must run before HookParentChanges, which
        /// dereferences the three template commands and throws NullReferenceException if they are
        /// still null.
        /// </summary>
        public void InitCommands(DelegateCommand<string> createCmd,
                                 DelegateCommand addCmd,
                                 DelegateCommand modifyCmd,
                                 DelegateCommand deleteCmd)
        {
            CreateHoleByEdgeAndFaceCommand =createCmd;
            AddHoleDimensionTemplateCommand = addCmd;
            ModifyHoleDimensionTemplateCommand = modifyCmd;
            DeleteHoleDimensionTemplateCommand = deleteCmd;
        }

        #endregion
        /// <summary>
        /// 执行最后一次Patch操作
        /// </summary>
        public override void FinalAction()
        {
            // Saving here stores whatever drag order Templates holds when the final patch runs.
            this.SaveTemplateOrder();
        }

        /// <summary>
        /// 父视图Patch结束之后执行(仅执行一次)
        /// </summary>
        public void HookParentChanges()
        {
            // 在加载父容器数据之后要依次读取子控件的数据并初始化
            this.ReadHolePairInfo();

            // ObservesCanExecute ties each command's CanExecute to IsViewEnabled. The
            // RaiseCanExecuteChanged calls that follow update the buttons at once for the current
            // diagram state.
            this.AddHoleDimensionTemplateCommand.ObservesCanExecute(() => this.IsViewEnabled);
            this.ModifyHoleDimensionTemplateCommand.ObservesCanExecute(() => this.IsViewEnabled);
            this.DeleteHoleDimensionTemplateCommand.ObservesCanExecute(() => this.IsViewEnabled);
            this.AddHoleDimensionTemplateCommand.RaiseCanExecuteChanged();
            this.ModifyHoleDimensionTemplateCommand.RaiseCanExecuteChanged();
            this.DeleteHoleDimensionTemplateCommand.RaiseCanExecuteChanged();
            // Because the handler is attached here, a second call to HookParentChanges would
            // attach it twice and run it twice for every change.
            this.PropertyChanged += OnOwnPropertyChanged;
        }


        /// <summary>
        /// Builds a template from the current text, mirroring the SelectedTemplate setter. Each
        /// number is parsed without rounding, flags are copied, colors become ToHex strings, and an
        /// sn of 3 becomes DisplaySequence 3. HoleSetName takes the first value of
        /// typeof_hole_id_dict, or the default value when the dictionary is empty, and
        /// IsSpecificHolePartType is always true.
        /// </summary>
        public HoleDimensionTemplateDto ToDto(int sn)
        {
            return new HoleDimensionTemplateDto()
            {
                HoleSetName = this.typeof_hole_id_dict.Values.FirstOrDefault(),
                LayoutGroup = this.LayoutGroup,
                Designation = this.HoleSetModelDesignation,
                ThroughHoleDiameter = CatiaHelper.ToDouble(this.ThroughHoleDiameter, rounded: false),
                PinHoleDiameter = CatiaHelper.ToDouble(this.PinHoleDiameter, rounded: false),
                ThreadHoleDiameter = CatiaHelper.ToDouble(this.ThreadHoleDiameter, rounded: false),
                DistanceToStartEdge = CatiaHelper.ToDouble(this.DistanceToStartEdge, rounded: false),
                DistanceToSideEdge = CatiaHelper.ToDouble(this.DistanceToSideEdge, rounded: false),
                SpaceOnStartDirection = CatiaHelper.ToDouble(this.SpaceOnStartDirection, rounded: false),
                HoleSpace = CatiaHelper.ToDouble(this.HoleSpace, rounded: false),
                EuropSpace = CatiaHelper.ToDouble(this.EuropSpace, rounded: false),
                HoleLimitType = this.HoleLimitType,
                IsContinued = this.IsContinued,
                
                IsCounterboredHeaderCreated = this.IsCounterbored,
                CounterboredHeaderDiameter = CatiaHelper.ToDouble(this.CounterboredHeaderDiameter, rounded: false),
                CounterboredHeaderDepth = CatiaHelper.ToDouble(this.CounterboredHeaderDepth, rounded: false),
                
                ThroughHoleColor = this.ThroughHoleColor.ToHex(),
                PinHoleColor = this.PinColor.ToHex(),
                ThreadHoleColor = this.ThreadColor.ToHex(),
                CounterboredColor = this.CounterboredColor.ToHex(),
                
                IsSpecificHoleType = BondedHoleService.Instance.GetIsDoubleHoleSet(this.LayoutGroup),
                IsSpecificHolePartType = true,
                
                DisplaySequence = sn
            };
        }
    }
}
