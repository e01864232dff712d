using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Events;
using System.Windows.Xaml.Providers;
using System.Windows.Xaml.Services.Abstractions;
using CatiaAider.Compos.Contracts.Services;
using CatiaAider.ControlLibraryWpf.Dialogs;
using CatiaAider.Domain.Common;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.IService;
using CatiaAider.Modules.SetColorModule.Adapters;
using CatiaAider.Modules.SetColorModule.Constants;
using CatiaAider.Modules.SetColorModule.Models;
using CatiaAider.Modules.SetColorModule.Services;
using CatiaAider.UserControls.Common;
using CatiaInterop.Shared.Interfaces;
using PARTITF;
using Prism.Events;
using ProgressBar = CatiaAider.Modules.SetColorModule.Constants.ProgressBar;

namespace CatiaAider.Modules.SetColorModule.ViewModels
{
    /// <summary>
    /// The colour page's work on CATIA: presets on the selection, hole colours by type, by diameter and of
    /// paired holes. Objects are coloured through the selection's VisProperties.SetRealColor.
    /// </summary>
    public partial class SetColorViewModel
    {
        private const double DiameterTolerance = 0.001;

        /// <summary>The preset (row name) the running preset command works with.</summary>
        private string _currentRow;

        /// <summary>The hole run the next confirmed dialog runs (ProgressBar.Constants).</summary>
        private string _holeColorJob;

        private List<double> _pinDiameters = new();

        public SetColorViewModel() => ViewName = "SetColorView";

        public SetColorConfigModelDto ColorConfig1 => ColorConfig(MyColorDialogResult.Row.Row1.ToString());
        public SetColorConfigModelDto ColorConfig2 => ColorConfig(MyColorDialogResult.Row.Row2.ToString());
        public SetColorConfigModelDto ColorConfig3 => ColorConfig(MyColorDialogResult.Row.Row3.ToString());
        public SetColorConfigModelDto ColorConfig4 => ColorConfig(MyColorDialogResult.Row.Row4.ToString());
        public SetColorConfigModelDto ColorConfig5 => ColorConfig(MyColorDialogResult.Row.Row5.ToString());
        public SetColorConfigModelDto ColorConfig6 => ColorConfig(MyColorDialogResult.Row.Row6.ToString());
        public SetColorConfigModelDto ColorConfig7 => ColorConfig(MyColorDialogResult.Row.Row7.ToString());
        public SetColorConfigModelDto ColorConfig8 => ColorConfig(MyColorDialogResult.Row.Row8.ToString());
        public SetColorConfigModelDto ColorConfig9 => ColorConfig(MyColorDialogResult.Row.Row9.ToString());
        public SetColorConfigModelDto ColorConfig10 => ColorConfig(MyColorDialogResult.Row.Row10.ToString());

        private static SetColorConfigModelDto ColorConfig(string row) => Provider<SetColorConfigAdapter>.GetOrAdd()[row];

        private static INFITF.Document ActiveDocument => Provider<ICatia>.GetOrAdd().App?.ActiveDocument;

        private static void ShowMessage(string message) => Provider<IDialogService>.GetOrAdd().ShowMessage(Messages.Hint, message);

        #region 颜色预设

        /// <summary>
        /// Runs a preset's action as a command of the page, with the row as the current preset. At start
        /// (isInit) the action only fills the preset's button, so no CATIA command is opened.
        /// </summary>
        private void SetColorActionCmdWrapper(Action action, string row, bool isInit = false)
        {
            _currentRow = row;
            if (isInit)
            {
                ExcuteActionWithoutCATIA(action);
            }
            else
            {
                ExcuteAction(action);
            }
        }

        /// <summary>
        /// Colours the selected objects with the current preset: first back to CATIA's default colour, children
        /// included, when IsClearColorBeforeChange; then the preset's colour, which the children take over when
        /// IsApplyToChildAuto.
        /// </summary>
        private void SetColorAction()
        {
            var selection = ActiveDocument?.Selection;
            if (selection == null || selection.Count == 0)
            {
                ShowMessage(Messages.NoSelection);
                return;
            }

            if (IsClearColorBeforeChange)
            {
                SetRealColor(selection, HoleColoring.DefaultColorHex, 1);
            }

            SetRealColor(selection, ColorConfig(_currentRow).ColorHex, IsApplyToChildAuto ? 1 : 0);
        }

        /// <summary>"Delete all colours": the selected objects and their children go back to CATIA's default colour.</summary>
        private void DeleteColorCommandWrapper()
        {
            ExcuteAction(() =>
            {
                var selection = ActiveDocument?.Selection;
                if (selection == null || selection.Count == 0)
                {
                    ShowMessage(Messages.NoSelection);
                    return;
                }

                SetRealColor(selection, HoleColoring.DefaultColorHex, 1);
            });
        }

        private static void SetRealColor(INFITF.Selection selection, string hex, int inheritance)
        {
            var color = CommonColors.ConvertFromWindowColorToSystemColor(hex.Trim());
            selection.VisProperties.SetRealColor(color.R, color.G, color.B, inheritance);
        }

        /// <summary>The preset's button shows its colour and caption: ColorN and ColorNName of the row RowN.</summary>
        private void SetBtnColor(SetColorConfigModelDto config)
        {
            var name = config.Name.Replace("Row", "Color");
            GetType().GetProperty(name)?.SetValue(this, config.ColorHex);
            GetType().GetProperty(name + "Name")?.SetValue(this, config.ButtonContent);
            NotifyListProperty(name, name + "Name");
        }

        /// <summary>Edits a preset's colour in the colour dialog; its button follows. The save command stores it.</summary>
        private void ColorInputDialogAction(string row)
        {
            var config = ColorConfig(row);
            if (config == null)
            {
                return;
            }

            var dlg = new ColorInputDialog
            {
                Owner = System.Windows.Application.Current?.MainWindow,
                Initial = new MyColorDialogResult { PositiveHex = config.ColorHex }
            };

            if (dlg.ShowDialog() == true)
            {
                config.ColorHex = dlg.Result.PositiveHex;
            }
        }

        /// <summary>A preset's colour changed: its button shows it.</summary>
        private void OnColorConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is SetColorConfigModelDto config)
            {
                SetBtnColor(config);
            }
        }

        #endregion

        #region 孔颜色

        /// <summary>
        /// Rows added or removed: the kept table follows the rows (the save command stores it), and the edits of
        /// the new rows are followed too.
        /// </summary>
        private void OnHoleDiameterColorConfigsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (HoleDiameterColorConfigItem row in e.OldItems ?? Array.Empty<object>())
            {
                row.PropertyChanged -= OnHoleDiameterRowChanged;
            }

            foreach (HoleDiameterColorConfigItem row in e.NewItems ?? Array.Empty<object>())
            {
                row.PropertyChanged += OnHoleDiameterRowChanged;
            }

            PersistHoleDiameterColorConfigs();
            NotifyListProperty(nameof(IsHoleDiameterConfigEmpty));
        }

        private void OnHoleDiameterRowChanged(object sender, PropertyChangedEventArgs e) => PersistHoleDiameterColorConfigs();

        /// <summary>
        /// The hole-type colours: at start (isInit), or while none is set, those of the first hole colour template
        /// the hole page stored; and the pin-hole diameters of the stored hole templates.
        /// </summary>
        private void SetColorToHoleAction(bool isInit)
        {
            if (isInit || string.IsNullOrEmpty(ThroughHoleColorHex))
            {
                var colors = new StorageInvoker<HoleColorModel, HoleColorModelDto>(Provider<IHoleColorModelService>.GetOrAdd())
                    .Query(_ => true).FirstOrDefault();
                if (colors != null)
                {
                    ThroughHoleColorHex = colors.ThroughHoleColorHex;
                    PinColorHex = colors.PinColorHex;
                    ThreadColorHex = colors.ThreadColorHex;
                    CounterboredColorHex = colors.CounterboredColorHex;
                    NotifyListProperty(nameof(ThroughHoleColorHex), nameof(PinColorHex), nameof(ThreadColorHex), nameof(CounterboredColorHex));
                }
            }

            _pinDiameters = new StorageInvoker<HoleDimensionTemplateModel, HoleDimensionTemplateDto>(Provider<IHoleDimensionTemplateService>.GetOrAdd())
                .Query(_ => true).Select(t => t.PinHoleDiameter).ToList();
        }

        /// <summary>Threaded, counterbored, pin (a smooth hole of a pin-hole diameter) or through hole.</summary>
        private string HoleTypeColor(HoleAxis hole) =>
            hole.Hole.ThreadingMode == CatHoleThreadingMode.catThreadedHoleThreading ? ThreadColorHex
            : hole.Hole.Type == CatHoleType.catCounterboredHole ? CounterboredColorHex
            : _pinDiameters.Any(d => Math.Abs(d - hole.Diameter) < DiameterTolerance) ? PinColorHex
            : ThroughHoleColorHex;

        /// <summary>
        /// The colour of the hole's diameter row (else, with anyRow, of the first row): the positive or the reverse
        /// one by the direction the hole is drilled in; null without a row.
        /// </summary>
        private string DiameterColor(HoleAxis hole, bool anyRow)
        {
            var row = HoleDiameterColorConfigs.FirstOrDefault(r => Math.Abs(r.Diameter - hole.Diameter) < DiameterTolerance)
                      ?? (anyRow ? HoleDiameterColorConfigs.FirstOrDefault() : null);
            return row == null ? null : hole.IsPositive ? row.PositiveHex : row.ReverseHex;
        }

        /// <summary>
        /// The hole run the user confirmed (IDialogService.Publish): by hole type, or by diameter after the table
        /// is saved. False when it was cancelled.
        /// </summary>
        private bool ProgressAction(EventAggregator.CancelEventArgs e)
        {
            var done = false;
            ExcuteAction(() =>
            {
                if (_holeColorJob == ProgressBar.Constants.HoleColorByDiameter)
                {
                    if (!e.Cancel)
                    {
                        SaveHoleDiameterColorConfigsAsync();
                    }

                    done = ColorHoles(holes => holes, h => DiameterColor(h, false), e);
                }
                else
                {
                    SetColorToHoleAction(false);
                    done = ColorHoles(holes => holes, HoleTypeColor, e);
                }
            });
            return done;
        }

        /// <summary>Paired holes (sharing their axis with another): the colours of their diameter row.</summary>
        private void SetPairedHoleColorAction() =>
            ExcuteAction(() => ColorHoles(HoleColoring.Paired, h => DiameterColor(h, true), new EventAggregator.CancelEventArgs()));

        private void DeletePairedHoleAction() =>
            ExcuteAction(() => ColorHoles(HoleColoring.Paired, _ => HoleColoring.DefaultColorHex, new EventAggregator.CancelEventArgs()));

        /// <summary>The holes of a diameter in the table go back to CATIA's default colour.</summary>
        private void DeleteHoleByDiameterAction() =>
            ExcuteAction(() => ColorHoles(holes => holes, h => DiameterColor(h, false) == null ? null : HoleColoring.DefaultColorHex,
                new EventAggregator.CancelEventArgs()));

        /// <summary>
        /// Colours the holes of the active document that pick chooses, one by one, with the colour colourOf gives
        /// (none: the hole is left as it is), and publishes the progress of each; stops once e.Cancel is set.
        /// False when cancelled.
        /// </summary>
        private bool ColorHoles(Func<List<HoleAxis>, List<HoleAxis>> pick, Func<HoleAxis, string> colourOf,
            EventAggregator.CancelEventArgs e)
        {
            var progress = Provider<IEventAggregator>.GetOrAdd().GetEvent<BoltOrShimProgressUpdateEvent>();

            bool Cancelled()
            {
                if (e.Cancel)
                {
                    progress.Publish(new BoltOrShimProgressUpdateEventArgs { IsCanceled = true });
                }

                return e.Cancel;
            }

            var document = ActiveDocument;
            if (Cancelled())
            {
                return false;
            }

            if (document == null)
            {
                ShowMessage(Messages.NoDocument);
                return true;
            }

            var holes = pick(HoleColoring.Holes(document));
            for (var i = 0; i < holes.Count; i++)
            {
                if (Cancelled())
                {
                    return false;
                }

                HoleColoring.SetColor(document.Selection, new INFITF.AnyObject[] { holes[i].Hole }, colourOf(holes[i]));
                progress.Publish(new BoltOrShimProgressUpdateEventArgs { CurrentModelName = document.Name, Step = i + 1, Total = holes.Count });
            }

            return true;
        }

        #endregion

        #region 通知

        private void NotifyListProperty(params string[] propertyNames)
        {
            foreach (var name in propertyNames)
            {
                RaisePropertyChanged(name);
            }
        }

        /// <summary>
        /// Tells the page's bindings that its progress changed, and publishes the notice (PubSubEvent of
        /// XamlEventArgs) to whoever listens.
        /// </summary>
        private Task PublishAsync(XamlEventArgs args) => Task.Run(() =>
        {
            NotifyListProperty(nameof(SubProgressBarTitle), nameof(SubProgressBarMax), nameof(SubProgressBarValue));
            Provider<IEventAggregator>.GetOrAdd().GetEvent<PubSubEvent<XamlEventArgs>>().Publish(args);
        });

        #endregion
    }
}
