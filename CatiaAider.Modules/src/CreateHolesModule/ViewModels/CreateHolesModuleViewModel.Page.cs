/*
 * Backs the create-holes page. The constructor wires every button to a command. Each hole tool
 * goes through Animate, which flags its button busy, turns the page's hex colours into drawing
 * colours, runs the tool and then clears the flag. The groove tools go through ExcuteAction alone,
 * and what they return becomes GrooveCount. Template and colour-template edits are stored through
 * StorageInvoker first. The page's own collections change only when the store reports success;
 * otherwise the store's message is shown. _appliedColorTemplate is the state that ReadColors uses
 * to tell whether a template was newly picked.
 */
using System.Collections.ObjectModel;
using CatiaAider.Compos.Contracts.Services;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaAider.UserControls.Common;
using CatiaAider.UserControls.Controls.CreateHole.Models;
using CatiaInterop.Shared.Base;
using MECMOD;
using PARTITF;
using Prism.Commands;
using Prism.Events;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// The create-holes page: one hole group per layout, the tools that work on single holes (holes from another
    /// part, long hole, thread depth, modify, delete), the shim groove and the hole colours.
    /// </summary>
    public partial class CreateHolesModuleViewModel : IHoleCreatePageContext, IHoleModifyContext
    {
        /// <summary>Each layout: the hole-set name the create command passes, the group's code, what it places.</summary>
        private static readonly (string Name, string Code, string Description)[] Layouts =
        {
            (HoleLayoutGroup.PHP, "php", "销-孔-销"),
            (HoleLayoutGroup.SingleHole, "h", "单孔"),
            (HoleLayoutGroup.HH, "hh", "孔-孔"),
            (HoleLayoutGroup.HPHHPH, "hphhph", "孔-销-孔 孔-销-孔"),
            (HoleLayoutGroup.PH_HP, "ph-hp", "销-孔 孔-销"),
            (HoleLayoutGroup.Europ, "z", "两列螺纹孔"),
        };

        /// <summary>
        /// Stored hole-dimension templates, shared by the layout groups and written here on add,
        /// modify and delete.
        /// </summary>
        private readonly StorageInvoker<HoleDimensionTemplateModel, HoleDimensionTemplateDto> _templates;
        private readonly StorageInvoker<HoleColorModel, HoleColorModelDto> _colors;
        private readonly IMatchInfoModelService _matchInfos;
        private List<Part> _createdHoleOwners;
        /// <summary>
        /// The colour template whose colours were last copied into the hex properties. ReadColors
        /// compares the current selection with it.
        /// </summary>
        private HoleColorModelDto _appliedColorTemplate;

        public CreateHolesModuleViewModel(IEventAggregator eventAggregator, IHoleDimensionTemplateService templateService,
            IHoleColorModelService colorService, IMatchInfoModelService matchInfoService)
        {
            EventAggregator = eventAggregator;
            _templates = new StorageInvoker<HoleDimensionTemplateModel, HoleDimensionTemplateDto>(templateService);
            _colors = new StorageInvoker<HoleColorModel, HoleColorModelDto>(colorService);
            _matchInfos = matchInfoService;
            CreatedHoles = new List<Hole>();
            HoleColorTemplates = new ObservableCollection<HoleColorModelDto>();
            CounterboredModels = new ObservableCollection<MatchInfoModelDto>();
            // New holes follow the end type of the hole they modify unless the user turns this
            // off.
            IsInheritHoleEndType = true;

            CreateHoleByOtherPartCommand = new DelegateCommand(() => Animate(v => IsByOtherPartBtnAnimate = v,
                () => CreateHoleByOtherPartImpl.CreateHoleByOtherPartMain(this)));
            CreateMultiFaceHoleCommand = new DelegateCommand(() => Animate(v => IsMultiFaceHoleBtnAnimate = v,
                () => CreateHoleByOtherPartImpl.CreateHoleByOtherPartMain(this, isMultiSourceFaceMode: true)));
            LongHoleCommand = new DelegateCommand(() => Animate(v => IsLongHoleBtnAnimate = v,
                () => CreateHoleByOtherPartImpl.LongHoleAction(this)));
            SyncThreadDepthCommand = new DelegateCommand(() => Animate(v => IsSyncThreadDepthBtnAnimate = v,
                () => SyncThreadDepthImpl.SyncThreadDepthMain(this)));
            // The parameter picks both the modify mode and the button that shows busy. A type that
            // SetModifyAnimate does not know runs the tool with no button flagged.
            ModifyHoleCommand = new DelegateCommand<string>(holeType => Animate(v => SetModifyAnimate(holeType, v),
                () => ModifyHoleImpl.ModifyHoleMain(holeType, this)));
            // The delete tools pass a flag that does nothing, so no button animates, but Animate
            // still reads the colours before running them.
            DeleteHoleCommand = new DelegateCommand(() => Animate(_ => { }, () => DeleteHoleImpl.DeleteHoleMain(this)));
            DeleteAllHolesCommand = new DelegateCommand(() => Animate(_ => { }, () => DeleteHoleImpl.DeleteAllHolesMain(this)));
            // The groove tools bypass Animate, so they do not re-read the colours. Each one
            // replaces GrooveCount with the number the service returns.
            CreateGrooveFromFaceCommand = new DelegateCommand(() => ExcuteAction(() => GrooveCount =
                ShimGrooveService.CreateGrooveFromSelectedFace(EventAggregator, GrooveLength, GrooveWidth, GrooveDepth)));
            CreateGrooveFromArcAndFaceCommand = new DelegateCommand(() => ExcuteAction(() => GrooveCount =
                ShimGrooveService.CreateGrooveFromSelectedArcAndFace(EventAggregator, GrooveLength, GrooveWidth, GrooveDepth)));
            SwapGrooveDimensionsCommand = new DelegateCommand(() => ExcuteAction(() => GrooveCount =
                ShimGrooveService.SwapLastGrooveDimensions()));

            // Stores the hex colours now shown as a new template. On success the template list is
            // reloaded.
            AddHoleColorTemplateCommand = new DelegateCommand(() => StoreColors(_colors.Add(CurrentColors())));
            ModifyHoleColorTemplateCommand = new DelegateCommand(() =>
            {
                // Modifying needs a selection. Otherwise the click does nothing and shows no
                // message.
                if (SelectedHoleColorTemplate == null) return;
                var colors = CurrentColors();
                // The selected template's SN is copied so the store updates that record instead of
                // adding a new one.
                colors.SN = SelectedHoleColorTemplate.SN;
                StoreColors(_colors.Modify(colors));
            });
            DeleteHoleColorTemplateCommand = new DelegateCommand(() =>
            {
                if (SelectedHoleColorTemplate != null) StoreColors(_colors.Remove(SelectedHoleColorTemplate));
            });
        }

        /// <summary>The hole groups by the hole-set name their create command passes (HoleLayoutGroup).</summary>
        public Dictionary<string, HoleLayoutGroupViewModel> HoleLayoutGroups { get; } = new();

        #region Hole-dimension templates

        public void AddTemplate(HoleLayoutGroupViewModel group)
        {
            // A new template goes last: in a group that holds 3 templates it gets display sequence
            // 4.
            var template = group.ToDto(group.Templates.Count + 1);
            // When the store fails, the group's list and selection stay as they were.
            if (!Stored(_templates.Add(template))) return;
            group.Templates.Add(template);
            group.SelectedTemplate = template;
        }

        public void ModifyTemplate(HoleLayoutGroupViewModel group)
        {
            var selected = group.SelectedTemplate;
            if (selected == null)
            {
                MessageBoxHelper.TipMessage("请先选择要修改的模板");
                return;
            }

            // The edited template keeps the selected one's display sequence and SN, so it takes
            // that template's place and position.
            var template = group.ToDto(selected.DisplaySequence);
            template.SN = selected.SN;
            if (!Stored(_templates.Modify(template))) return;
            // Replacing the item at the same index keeps the list order. This is a Replace change,
            // not a Move, so the group's move handler does not save the order.
            group.Templates[group.Templates.IndexOf(selected)] = template;
            group.SelectedTemplate = template;
        }

        public void DeleteTemplate(HoleLayoutGroupViewModel group)
        {
            var selected = group.SelectedTemplate;
            if (selected == null)
            {
                MessageBoxHelper.TipMessage("请先选择要删除的模板");
                return;
            }

            if (!Stored(_templates.Remove(selected))) return;
            group.Templates.Remove(selected);
            group.SelectedTemplate = null;
            // After the removal the remaining templates' order is saved, as it is after a drag.
            group.SaveTemplateOrder();
        }

        /// <summary>
        /// Shows the store's message when it fails and returns whether it succeeded.
        /// </summary>
        private static bool Stored<T>(StorageResult<T> result)
        {
            if (!result.ExtendStorageSuccessfull) MessageBoxHelper.TipMessage(result.Message);
            return result.ExtendStorageSuccessfull;
        }

        #endregion

        #region Hole colours

        private HoleColorModelDto CurrentColors() => new()
        {
            ThroughHoleColorHex = ThroughHoleColorHex,
            PinColorHex = PinColorHex,
            ThreadColorHex = ThreadColorHex,
            CounterboredColorHex = CounterboredColorHex
        };

        private void StoreColors(StorageResult<HoleColorModelDto> result)
        {
            if (Stored(result)) ReloadColorTemplates();
        }

        private void ReloadColorTemplates()
        {
            // The SN is read before Clear so the same template can be selected again among the
            // reloaded ones. When it is gone, the first template is selected, or none when the
            // list is empty.
            var selectedSN = SelectedHoleColorTemplate?.SN;
            HoleColorTemplates.Clear();
            _colors.Query(_ => true).ForEach(HoleColorTemplates.Add);
            SelectedHoleColorTemplate = HoleColorTemplates.FirstOrDefault(t => t.SN == selectedSN) ?? HoleColorTemplates.FirstOrDefault();
            // ReadColors copies the reselected template into the hex colours only when it differs
            // from the one last applied.
            ReadColors();
        }

        /// <summary>
        /// The colours the tools give holes: those of the colour template picked since the last run, else the hex
        /// colours as shown.
        /// </summary>
        private void ReadColors()
        {
            // A template overwrites the hex colours only once after it is picked. Colours edited
            // by hand afterwards survive later tool runs until another template is chosen.
            if (SelectedHoleColorTemplate != null && SelectedHoleColorTemplate != _appliedColorTemplate)
            {
                SetHoleColorModelToView(SelectedHoleColorTemplate);
                _appliedColorTemplate = SelectedHoleColorTemplate;
            }

            // A blank hex gives transparent black, which HoleService.SetColor treats as no colour,
            // so those holes keep their colour. "#FF0000" gives opaque red, because six digits get
            // full alpha.
            ThroughHoleColor = CommonColors.ConvertFromWindowColorToSystemColor(ThroughHoleColorHex);
            PinColor = CommonColors.ConvertFromWindowColorToSystemColor(PinColorHex);
            ThreadColor = CommonColors.ConvertFromWindowColorToSystemColor(ThreadColorHex);
            CounterboredColor = CommonColors.ConvertFromWindowColorToSystemColor(CounterboredColorHex);
            // Every layout group gets the same colours, so holes made from a group are coloured
            // like those from the single-hole tools.
            foreach (var group in HoleLayoutGroups.Values)
                (group.ThroughHoleColor, group.PinColor, group.ThreadColor, group.CounterboredColor) = (ThroughHoleColor, PinColor, ThreadColor, CounterboredColor);
            // An empty property name raises change notice for every property, so the view reloads
            // the hex colours the template may have replaced.
            RaisePropertyChanged(string.Empty);
        }

        #endregion

        /// <summary>Runs a tool with its button flagged busy, on the page's colours.</summary>
        private void Animate(Action<bool> flag, Action action) => ExcuteAction(() =>
        {
            // The flag is set before the colours are read and cleared in finally. The button
            // therefore stops animating even when the tool throws.
            flag(true);
            try
            {
                ReadColors();
                action();
            }
            finally
            {
                flag(false);
            }
        });

        private void SetModifyAnimate(string holeType, bool value)
        {
            switch (holeType)
            {
                // The cases match the type strings ModifyHoleImpl defines. Any other string sets
                // no flag.
                case ModifyHoleImpl.ThroughHole: IsThroughHoleBtnAnimate = value; break;
                case ModifyHoleImpl.Pin: IsPinBtnAnimate = value; break;
                case ModifyHoleImpl.Thread: IsThreadBtnAnimate = value; break;
                case ModifyHoleImpl.Counterbored: IsCounterboredBtnAnimate = value; break;
            }
        }

        #region Commands

        public DelegateCommand CreateHoleByOtherPartCommand { get; }
        public DelegateCommand CreateMultiFaceHoleCommand { get; }
        public DelegateCommand LongHoleCommand { get; }
        public DelegateCommand SyncThreadDepthCommand { get; }
        public DelegateCommand<string> ModifyHoleCommand { get; }
        public DelegateCommand DeleteHoleCommand { get; }
        public DelegateCommand DeleteAllHolesCommand { get; }
        public DelegateCommand CreateGrooveFromFaceCommand { get; }
        public DelegateCommand CreateGrooveFromArcAndFaceCommand { get; }
        public DelegateCommand SwapGrooveDimensionsCommand { get; }

        #endregion

        #region Page context

        public List<Hole> CreatedHoles { get; set; }

        /// <summary>
        /// Created on first read, so callers never get null.
        /// </summary>
        public List<Part> CreatedHoleOwners => _createdHoleOwners ??= new List<Part>();

        public Part HolePart { get; set; }

        /// <summary>Nothing pairs holes across parts on this page.</summary>
        public void ReadHolePairInfo()
        {
        }

        /// <summary>
        /// The depth is 20 until the user sets it.
        /// </summary>
        public double HoleDepth { get => GetProperty(20d); set => SetProperty(value); }
        public int HoleLimitType { get => GetProperty<int>(); set => SetProperty(value); }
        public bool IsContinued { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsCounterbored { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsThreadDepthSynced { get => GetProperty<bool>(); set => SetProperty(value); }
        public double EndToEndDepth { get => GetProperty<double>(); set => SetProperty(value); }
        public double ThreadLength { get => GetProperty<double>(); set => SetProperty(value); }

        public bool IsByOtherPartBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsMultiFaceHoleBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsLongHoleBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsSyncThreadDepthBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }

        #endregion

        #region Modify context

        public bool IsInheritHoleEndType { get => GetProperty<bool>(); set => SetProperty(value); }
        public double ModifyHoleHeaderDiameter { get => GetProperty<double>(); set => SetProperty(value); }
        public double ModifyHoleHeaderDepth { get => GetProperty<double>(); set => SetProperty(value); }
        public double SelectedThroughHoleDiameter { get => GetProperty<double>(); set => SetProperty(value); }
        public double SelectedPinHoleDiameter { get => GetProperty<double>(); set => SetProperty(value); }
        public double SelectedThreadHoleDiameter { get => GetProperty<double>(); set => SetProperty(value); }

        public bool IsThroughHoleBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsPinBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsThreadBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }
        public bool IsCounterboredBtnAnimate { get => GetProperty<bool>(); set => SetProperty(value); }

        /// <summary>A standard size from the match table: gives the diameters and the counterbore of the modify tools.</summary>
        public MatchInfoModelDto SelectedCounterboredModel
        {
            get => GetProperty<MatchInfoModelDto>();
            set
            {
                // The sizes are copied only when a different, non-null size is set. Clearing the
                // selection leaves the last diameters in place, and the pin diameter is not taken
                // from the size.
                if (!SetProperty(value) || value == null) return;
                SelectedThroughHoleDiameter = value.StandardThroughHoleD;
                SelectedThreadHoleDiameter = value.StandardThreadD;
                ModifyHoleHeaderDiameter = value.HeaderDiameter;
                ModifyHoleHeaderDepth = value.HeaderDepth;
            }
        }

        #endregion

        #region Shim groove

        /// <summary>
        /// Default shim groove: 20 long, 4 wide and 8 deep, until the user changes it.
        /// </summary>
        public double GrooveLength { get => GetProperty(20d); set => SetProperty(value); }
        public double GrooveWidth { get => GetProperty(4d); set => SetProperty(value); }
        public double GrooveDepth { get => GetProperty(8d); set => SetProperty(value); }

        /// <summary>How many grooves the program has made (what the groove tools answer).</summary>
        public int GrooveCount { get => GetProperty<int>(); set => SetProperty(value); }

        #endregion
    }
}
