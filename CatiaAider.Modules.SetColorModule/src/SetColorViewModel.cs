/*
 * View model for a colour-setting screen: it keeps ten named colour slots, the hole-type colours
 * and an editable table of hole-diameter colour rows, and turns button presses into colour jobs.
 * FinalAction builds every command, subscribes to the progress event, loads the stored colour
 * configuration through the shared SetColorConfigAdapter and CacheService, and only then attaches
 * the change handlers. Hole jobs set _holeColorJob, run the initialisation work on a worker task,
 * register ProgressAction as a cancel callback and publish a BoltOrShimParameter dialog request.
 * Progress events then arrive in UpdateProgress, which updates the sub-progress bar properties and
 * republishes them. Diameter rows are edited in HoleDiameterColorConfigs and written back as JSON
 * on the adapter before the whole configuration is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Events;
using System.Windows.Xaml.Extensions;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Providers;
using System.Windows.Xaml.Services.Abstractions;
using System.Windows.Xaml.Utils;
using CatiaAider.ControlLibraryWpf.Dialogs;
using CatiaAider.Modules.SetColorModule.Adapters;
using CatiaAider.Modules.SetColorModule.Constants;
using CatiaAider.Modules.SetColorModule.Models;
using CatiaAider.Services;
using Prism.Commands;
using Prism.Events;
using Common = CatiaAider.Modules.SetColorModule.Constants.Common;
using ProgressBar = CatiaAider.Modules.SetColorModule.Constants.ProgressBar;
using CatiaAider.Domain.Common;
using CatiaAider.Domain.Dtos;

namespace CatiaAider.Modules.SetColorModule.ViewModels
{
    public partial class SetColorViewModel : MyBindableBase
    {
        public DelegateCommand SetHoleColorCommand { get; set; }
        public DelegateCommand DeleteAllColorCommand { get; set; }
        public DelegateCommand SaveColorConfigCommand { get; set; }
        /// <summary>
        /// The string parameter is handed unchanged to SetColorActionCmdWrapper together with
        /// SetColorAction, after initialisation has been started on a worker task.
        /// </summary>
        public DelegateCommand<string> SetColorCommand { get; set; }
        public DelegateCommand<string> OpenColorInputDialogCommand { get; set; }

        /// <summary>
        /// 设置成对孔的颜色
        /// </summary>
        public DelegateCommand SetPairedHoleColorCommand { get; set; }

        /// <summary>
        /// 删除成对孔的颜色
        /// </summary>
        public DelegateCommand DeletePairedHoleCommand { get; set; }

        /// <summary>
        /// 根据直径设置孔颜色（含弹出对话框）
        /// </summary>
        public DelegateCommand SetHoleColorByDiameterCommand { get; set; }

        /// <summary>
        /// 删除根据直径设置的孔颜色
        /// </summary>
        public DelegateCommand DeleteHoleByDiameterCommand { get; set; }

        /// <summary>
        /// Appends a default 8.0 row, but only while no row already has diameter 8. See
        /// AddHoleDiameterColorRowAction.
        /// </summary>
        public DelegateCommand AddHoleDiameterColorRowCommand { get; set; }
        /// <summary>
        /// Removes the given row, except when it is null or is the last remaining row.
        /// </summary>
        public DelegateCommand<HoleDiameterColorConfigItem> DeleteHoleDiameterColorRowCommand { get; set; }
        /// <summary>
        /// Opens a ColorInputDialog for one row and copies both colours back only when the dialog
        /// returns true.
        /// </summary>
        public DelegateCommand<HoleDiameterColorConfigItem> OpenHoleDiameterColorDialogCommand { get; set; }

        public bool IsApplyToChildAuto { get; set; } = true;

        public bool IsClearColorBeforeChange { get; set; } = true;

        public bool IsColor1BtnAnimate { get; set; } = true;

        public bool IsColor2BtnAnimate { get; set; } = true;

        public bool IsColor3BtnAnimate { get; set; } = true;

        public bool IsColor4BtnAnimate { get; set; } = true;

        public bool IsColor5BtnAnimate { get; set; } = true;

        public bool IsColor6BtnAnimate { get; set; } = true;

        public bool IsColor7BtnAnimate { get; set; } = true;

        public bool IsColor8BtnAnimate { get; set; } = true;

        public bool IsColor9BtnAnimate { get; set; } = true;

        public bool IsColor10BtnAnimate { get; set; } = true;

        public bool IsSetHoleColorBtnAnimate { get; set; } = true;

        public bool IsDeleteAllColorBtnAnimate { get; set; } = true;

        public bool IsSetColorToShape { get; set; } = true;

        public bool IsSetColorToHole { get; set; } = true;

        public string Color1 { get; set; }

        public string Color1Name { get; set; }

        public string Color2 { get; set; }

        public string Color2Name { get; set; }

        public string Color3 { get; set; }

        public string Color3Name { get; set; }

        public string Color4 { get; set; }

        public string Color4Name { get; set; }

        public string Color5 { get; set; }

        public string Color5Name { get; set; }

        public string Color6 { get; set; }

        public string Color6Name { get; set; }

        public string Color7 { get; set; }

        public string Color7Name { get; set; }

        public string Color8 { get; set; }

        public string Color8Name { get; set; }

        public string Color9 { get; set; }

        public string Color9Name { get; set; }

        public string Color10 { get; set; }

        public string Color10Name { get; set; }

        public string ThroughHoleColorHex { get; set; }

        public string PinColorHex { get; set; }

        public string ThreadColorHex { get; set; }

        public string CounterboredColorHex { get; set; }

        /// <summary>
        /// 设置成对孔颜色按钮动画标志
        /// </summary>
        public bool IsSetPairedHoleColorBtnAnimate { get; set; } = true;

        /// <summary>
        /// 删除成对孔颜色按钮动画标志
        /// </summary>
        public bool IsDeletePairedHoleBtnAnimate { get; set; } = true;
        
        /// <summary>
        /// 根据直径设置孔颜色按钮动画
        /// </summary>
        public bool IsSetHoleColorByDiameterBtnAnimate { get; set; } = true;
        
        /// <summary>
        /// 删除根据直径设置孔颜色按钮动画
        /// </summary>
        public bool IsDeleteHoleByDiameterBtnAnimate { get; set; } = true;

        /// <summary>
        /// Text shown over the secondary progress bar. UpdateProgress rewrites it on each progress
        /// event, and FinalAction sets it to the initialised message.
        /// </summary>
        public string SubProgressBarTitle { get; set; }

        /// <summary>
        /// Upper bound of the secondary progress bar, taken from the Total of the latest progress
        /// event.
        /// </summary>
        public int SubProgressBarMax { get; set; }

        /// <summary>
        /// Current position of the secondary progress bar. On cancel it is republished unchanged.
        /// </summary>
        public int SubProgressBarValue { get; set; }

        /// <summary>
        /// 根据直径设置孔颜色的配置集合（用于数据绑定）
        /// </summary>
        public ObservableCollection<HoleDiameterColorConfigItem> HoleDiameterColorConfigs { get; } = new();

        /// <summary>
        /// 配置集合是否为空
        /// </summary>
        public bool IsHoleDiameterConfigEmpty => HoleDiameterColorConfigs.Count == 0;

        /// <summary>
        /// Token from the BoltOrShimProgressUpdateEvent subscription. FinalAction unsubscribes it
        /// before subscribing again, so a repeated FinalAction leaves only one UpdateProgress
        /// handler.
        /// </summary>
        public SubscriptionToken Subscription { get; set; }

        #region 私有方法

        /// <summary>
        /// Reads one stored JSON entry per adapter item in parallel and feeds each one back into
        /// the adapter through UpdateProperty.
        /// </summary>
        private void GetColorDataFromDb()
        {
            // Each adapter item is wrapped in a deferred delegate, so CreateSerializeObj runs
            // inside the worker task rather than here.
            var actions = Provider<SetColorConfigAdapter>.GetOrAdd()
                                                         .Select(c => (Func<string>)(() => c.CreateSerializeObj()))
                                                         .ToList();

            // One Task.Run per item; each asks CacheService for the stored value under the key
            // that item produced.
            var list = actions.Select(action => Task.Run(() => Provider<CacheService>.GetOrAdd()
                                                                               .GetValueFromDb(action())))
                              .ToList();

            var taskAll = Task.WhenAll(list);

            // Result blocks the calling thread until every lookup has finished. Items with no
            // stored value come back null and are dropped. For example, with ten items of which
            // three were saved, three strings remain.
            var resultList = taskAll.Result.Where(e => e != null)
                                    .ToList();

            // When nothing was stored, the adapter keeps the values it already had and nothing is
            // deserialized.
            if (resultList.Count == 0)
            {
                return;
            }

            // Each string becomes a SetColorConfigModelDto and is passed to UpdateProperty. The
            // Select chain is deferred LINQ, so the updates happen only as Action() enumerates it.
            resultList.Select(j => JsonSerializer.Deserialize<SetColorConfigModelDto>(j))
                      .Select(Provider<SetColorConfigAdapter>.GetOrAdd().UpdateProperty)
                      .Action();
        }

        /// <summary>
        /// Mirror of GetColorDataFromDb: it serializes every adapter item and writes each one to
        /// CacheService on its own task.
        /// </summary>
        private void SaveColorConfigAction()
        {
            var actions = Provider<SetColorConfigAdapter>.GetOrAdd()
                                                         .Select(e => (Func<string>)(() => e.JsonSerialize()))
                                                         .ToList();

            var list = actions.Select(j => Task.Run(() => Provider<CacheService>.GetOrAdd()
                                                                          .SaveObjectToDb(j())))
                              .ToList();

            var taskAll = Task.WhenAll(list);
            // SaveObjectToDb reports success per item. The success message needs all of them to be
            // true; if any is false, nothing is shown.
            var result = taskAll.Result.All(c => c);

            if (result)
            {
                Provider<IDialogService>.GetOrAdd().ShowMessage("操作提示", "颜色配置保存成功！");
            }
        }

        /// <summary>
        /// Starts a hole-colour job named by o. It records the job, starts initialisation and, for
        /// the two hole job names, asks the dialog service for the target-folder dialog.
        /// </summary>
        private void InitConfig(string o)
        {
            // Stored before any task starts, so code that runs later in the job can read which job
            // is active.
            _holeColorJob = o;

            //这里使用Task.Run的原因是为了避免阻塞UI
            Task.Run(() =>
                     {
                         // This block runs on its own worker task, separate from the dialog task
                         // below. No order between the initialisation publish and the dialog
                         // request is set here.
                         MoucheroUtilities.Init();

                         // Registers ProgressAction in the container as a Func of CancelEventArgs
                         // to bool, so whoever resolves that delegate type reaches this view
                         // model.
                         ProviderContainer.GetInstance()
                                          .RegisterInstance((Func<EventAggregator.CancelEventArgs, bool>)
                                                            ProgressAction);

                         PublishAsync(new XamlEventArgs(Common.Initialization));
                     });

            // Any other job name gets the initialisation only and no dialog.
            switch (o)
            {
                case ProgressBar.Constants.HoleColor:
                    Task.Run(() =>
                             {
                                 // The dialog request carries a title and a CancelAction. If that
                                 // action runs, it only shows the cancelled notice.
                                 var dialogArgs = new BoltOrShimParameter
                                                  {
                                                      Title = $"{Messages.AttachTargetFolder}孔颜色",

                                                      CancelAction = () =>
                                                                     {
                                                                         Provider<IDialogService>.GetOrAdd()
                                                                                                 .ShowMessage(ResourceIds.Notice,
                                                                                                              ResourceIds.ActionHasBeenCancelled);
                                                                     }
                                                  };

                                 Provider<IDialogService>.GetOrAdd().Publish(dialogArgs);
                             });

                    break;
                // The diameter-based job publishes the same dialog request as the plain hole job;
                // only the _holeColorJob value set above tells the two apart.
                case ProgressBar.Constants.HoleColorByDiameter:
                    Task.Run(() =>
                             {
                                 var dialogArgs = new BoltOrShimParameter
                                                  {
                                                      Title = $"{Messages.AttachTargetFolder}孔颜色",

                                                      CancelAction = () =>
                                                                     {
                                                                         Provider<IDialogService>.GetOrAdd()
                                                                                                 .ShowMessage(ResourceIds.Notice,
                                                                                                              ResourceIds.ActionHasBeenCancelled);
                                                                     }
                                                  };

                                 Provider<IDialogService>.GetOrAdd().Publish(dialogArgs);
                             });

                    break;
            }
        }

        /// <summary>
        /// Rebuilds HoleDiameterColorConfigs from the JSON kept on the adapter and always leaves at
        /// least one row.
        /// </summary>
        private void LoadHoleDiameterColorConfigs()
        {
            // The null-conditional means a missing JSON string gives null dtos, which is handled
            // like an empty list below.
            var dtos = Provider<SetColorConfigAdapter>.GetOrAdd()
                                                      .HoleDiameterColorConfigJson?.CreateSerializeObj<SetColorConfigModelDto>();

            // Clearing first stops a repeated load from duplicating rows.
            HoleDiameterColorConfigs.Clear();

            // 确保至少有一行（非必填的多行之一）
            if (dtos == null || dtos.Count == 0)
            {
                // Fallback row: diameter 8.0 with the same two default colours that
                // AddHoleDiameterColorRowAction and SaveHoleDiameterColorConfigsAsync use.
                HoleDiameterColorConfigs.Add(new HoleDiameterColorConfigItem
                                             {
                                                 Diameter = 8.0,
                                                 PositiveHex = "#00FF00",
                                                 ReverseHex = "#FF0000"
                                             });
                return;
            }

            // Only diameter and the two hex colours are copied from each stored entry into a new
            // bindable row.
            foreach (var item in dtos)
            {
                HoleDiameterColorConfigs.Add(new HoleDiameterColorConfigItem
                                             {
                                                 Diameter = item.Diameter,
                                                 PositiveHex = item.PositiveHex,
                                                 ReverseHex = item.ReverseHex
                                             });
            }
        }

        /// <summary>
        /// Null rows are ignored, and the last row cannot be removed, so the table never becomes
        /// empty through this command.
        /// </summary>
        private void DeleteHoleDiameterRow(HoleDiameterColorConfigItem row)
        {
            if (row is null)
            {
                return;
            }

            // With one row left the request is ignored silently; no message is shown.
            if (HoleDiameterColorConfigs.Count <= 1)
            {
                return;
            }

            HoleDiameterColorConfigs.Remove(row);
        }

        /// <summary>
        /// Edits the colours of one existing row; the diameter is not touched here.
        /// </summary>
        private void OpenHoleDiameterColorDialog(HoleDiameterColorConfigItem row)
        {
            if (row is null)
            {
                return;
            }

            // The dialog starts from the row's current colours, so cancelling leaves the row as it
            // was.
            var dlg = new ColorInputDialog
                      {
                          Owner = Application.Current?.MainWindow,
                          ModalMode = false,
                          Initial = new MyColorDialogResult
                                    {
                                        PositiveHex = row.PositiveHex,
                                        ReverseHex = row.ReverseHex
                                    }
                      };

            // ShowDialog returns a nullable bool; false and null both leave the row unchanged.
            if (dlg.ShowDialog() == true)
            {
                row.PositiveHex = dlg.Result.PositiveHex;
                row.ReverseHex = dlg.Result.ReverseHex;
            }
        }

        /// <summary>
        /// Replaces the adapter's stored JSON with exactly the current rows. Unlike
        /// SaveHoleDiameterColorConfigsAsync, stored diameters that are no longer in the table are
        /// dropped.
        /// </summary>
        public void PersistHoleDiameterColorConfigs()
        {
            var dtos = HoleDiameterColorConfigs.Select(e => new SetColorConfigModelDto
                                                            {
                                                                Diameter = e.Diameter,
                                                                PositiveHex = e.PositiveHex,
                                                                ReverseHex = e.ReverseHex
                                                            })
                                               .ToList();

            Provider<SetColorConfigAdapter>.GetOrAdd()
                                           .HoleDiameterColorConfigJson = dtos.JsonSerialize();
        }

        /// <summary>
        /// Merges the table into the stored diameter list and then saves the whole colour
        /// configuration. It runs synchronously.
        /// </summary>
        private void SaveHoleDiameterColorConfigsAsync()
        {
            var serializeObj = Provider<SetColorConfigAdapter>.GetOrAdd()
                                                              .HoleDiameterColorConfigJson?.CreateSerializeObj<SetColorConfigModelDto>();
            // When no JSON is stored yet, the merge starts from the single default 8.0 entry.
            var singleConfigs = serializeObj ?? new()
            {
                new SetColorConfigModelDto
                {
                    Diameter = 8.0,
                    PositiveHex = "#00FF00",
                    ReverseHex = "#FF0000"
                }
            };

            // Stored entries whose diameter matches a row take that row's colours. Matching uses
            // exact double equality, so 8.0 and 8.00001 count as different diameters.
            singleConfigs.ForEach(j =>
                                  {
                                      var dto = HoleDiameterColorConfigs.FirstOrDefault(e => e.Diameter == j.Diameter);

                                      if (dto is { })
                                      {
                                          j.PositiveHex = dto.PositiveHex;
                                          j.ReverseHex = dto.ReverseHex;
                                      }
                                  });

            // Rows whose diameter is not stored yet are appended. Example: stored [8, 12] with
            // rows [8, 10] gives [8, 12, 10], with 8 updated from its row. 12 is kept because
            // nothing here removes stored entries.
            if (HoleDiameterColorConfigs.Select(e => e.Diameter)
                                        .Except(singleConfigs.Select(j => j.Diameter))
                                        .Any())
            {
                HoleDiameterColorConfigs.Where(e => singleConfigs.All(j => j.Diameter != e.Diameter))
                                        .Select(e => new SetColorConfigModelDto()
                                                     {
                                                         Diameter = e.Diameter,
                                                         PositiveHex = e.PositiveHex,
                                                         ReverseHex = e.ReverseHex
                                                     })
                                        .ToList()
                                        .ForEach(singleConfigs.Add);
            }

            // The merged list is written back as JSON before SaveColorConfigAction runs, so the
            // save picks up the new rows.
            Provider<SetColorConfigAdapter>.GetOrAdd()
                                           .HoleDiameterColorConfigJson =
                singleConfigs.ToList()
                             .JsonSerialize();

            SaveColorConfigAction();
        }

        /// <summary>
        /// Checks the diameter table on the calling thread and, only if it passes, starts the
        /// diameter-based hole job in the background.
        /// </summary>
        public void ValidateHoleDiameterColorConfigs()
        {
            // When the Some check, given the empty-config message, returns true, the method stops
            // before anything is started.
            if (HoleDiameterColorConfigs.Some(Messages.HoleDiameterColorConfigsEmpty))
            {
                return;
            }

            // Diameters must be unique. For example, rows 8, 10, 8 give 2 distinct values against
            // a count of 3, so the duplicate hint is shown and no job starts.
            if (HoleDiameterColorConfigs.Select(e => e.Diameter)
                                        .Distinct()
                                        .Count() != HoleDiameterColorConfigs.Count)
            {
                Provider<IDialogService>.GetOrAdd().ShowMessage(Messages.Hint, Messages.HoleDiameterColorConfigDuplicateTip);

                return;
            }

            // Set before the background task so that the job name is already in place when the
            // dialog and progress handling begin.
            _holeColorJob = ProgressBar.Constants.HoleColorByDiameter;

            Task.Run(() =>
                     {
                         // Unlike InitConfig and SetColorCommand, this path publishes
                         // Initialization before registering ProgressAction, and it sends the
                         // dialog request from the same task, after both.
                         MoucheroUtilities.Init();

                         PublishAsync(new XamlEventArgs(Common.Initialization));
                         ProviderContainer.GetInstance()
                                          .RegisterInstance((Func<EventAggregator.CancelEventArgs, bool>)
                                                            ProgressAction);

                         var dialogArgs = new BoltOrShimParameter
                                          {
                                              Title = $"{Messages.AttachTargetFolder}孔颜色",
                                              CancelAction = () =>
                                                             {
                                                                 Provider<IDialogService>.GetOrAdd()
                                                                                         .ShowMessage(ResourceIds.Notice,
                                                                                                      ResourceIds.ActionHasBeenCancelled);
                                                             }
                                          };

                         Provider<IDialogService>.GetOrAdd().Publish(dialogArgs);
                     });
        }

        /// <summary>
        /// Handles BoltOrShimProgressUpdateEvent. Because of ThreadOption.PublisherThread, it runs
        /// on whatever thread published the event.
        /// </summary>
        public void UpdateProgress(BoltOrShimProgressUpdateEventArgs obj)
        {
            // On cancel, only the title changes. Max and value keep their last numbers, and the
            // unchanged value is republished.
            if (obj.IsCanceled)
            {
                SubProgressBarTitle = ResourceIds.ActionHasBeenCancelled;
                PublishAsync(new XamlEventArgs(Common.ProgressUpdate, SubProgressBarValue));
                return;
            }

            // Example: Total 200 and Step 50 give a bar from 0 to 200 at position 50, with the
            // title showing CurrentStep/200.
            SubProgressBarMax = obj.Total;
            SubProgressBarValue = obj.Step.To<int>();

            SubProgressBarTitle =
                $"开始分配产品 {obj.CurrentModelName}的颜色 已分析对象:{obj.CurrentStep}/总对象数{obj.Total}";

            PublishAsync(new XamlEventArgs(Common.ProgressUpdate, SubProgressBarValue));
        }

        /// <summary>
        /// Returns the Job of the first dto whose OriginalValue equals o, or null when none
        /// matches.
        /// </summary>
        private static string CalcProgressTitle(string o, List<Domain.Dtos.SetColorConfigModelDto> dtos)
        {
            return dtos.FirstOrDefault(v => v.OriginalValue == o)?.Job;
        }
        /// <summary>
        /// Same lookup as CalcProgressTitle: it returns the first matching dto's Job, or null.
        /// </summary>
        private static string FindJobByOriginalValue(string o, List<Domain.Dtos.SetColorConfigModelDto> dtos)
        {
            return dtos.FirstOrDefault(v => v.OriginalValue == o)?.Job;
        }

        #endregion

        /// <summary>
        /// Entry point that wires the view model. Handlers are detached before being attached
        /// again, so calling it twice does not double them.
        /// </summary>
        public override void FinalAction()
        {
            // The plain hole-colour button goes through InitConfig with the HoleColor job name.
            SetHoleColorCommand = new DelegateCommand(() => InitConfig(ProgressBar.Constants.HoleColor));
            SetColorCommand = new DelegateCommand<string>(o =>
                                                          {
                                                              Task.Run(() =>
                                                                       {
                                                                           MoucheroUtilities.Init();

                                                                           ProviderContainer.GetInstance()
                                                                                            .RegisterInstance((Func<EventAggregator.CancelEventArgs, bool>)
                                                                                                                  ProgressAction);

                                                                           PublishAsync(new XamlEventArgs(Common.Initialization));
                                                                       });

                                                              Action action = SetColorAction;

                                                              SetColorActionCmdWrapper(action, o);
                                                          });

            SaveColorConfigCommand = new DelegateCommand(SaveColorConfigAction);
            // These commands return immediately; their actions run on thread-pool threads.
            DeleteAllColorCommand = new DelegateCommand(() => System.Threading.Tasks.Task.Run(DeleteColorCommandWrapper));
            OpenColorInputDialogCommand = new DelegateCommand<string>(ColorInputDialogAction);
            SetPairedHoleColorCommand = new DelegateCommand(() => System.Threading.Tasks.Task.Run(SetPairedHoleColorAction));
            DeletePairedHoleCommand = new DelegateCommand(() => System.Threading.Tasks.Task.Run(DeletePairedHoleAction));
            // No Task.Run here: validation and its messages run on the calling thread, and the
            // method starts its own worker task.
            SetHoleColorByDiameterCommand = new DelegateCommand(ValidateHoleDiameterColorConfigs);
            DeleteHoleByDiameterCommand = new DelegateCommand(() => System.Threading.Tasks.Task.Run(DeleteHoleByDiameterAction));
            AddHoleDiameterColorRowCommand = new DelegateCommand(AddHoleDiameterColorRowAction);
            DeleteHoleDiameterColorRowCommand =
                new DelegateCommand<HoleDiameterColorConfigItem>(DeleteHoleDiameterRow);
            OpenHoleDiameterColorDialogCommand =
                new DelegateCommand<HoleDiameterColorConfigItem>(OpenHoleDiameterColorDialog);

            PublishAsync(new XamlEventArgs(Common.ProgressUpdate,
                                          Messages.Initializing));

            // Removing a handler that was never added does nothing in .NET, so these removals are
            // harmless on the first call.
            ColorConfig10.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig1.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig2.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig3.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig4.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig5.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig6.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig7.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig8.PropertyChanged -= OnColorConfigPropertyChanged;
            ColorConfig9.PropertyChanged -= OnColorConfigPropertyChanged;
            HoleDiameterColorConfigs.CollectionChanged -= OnHoleDiameterColorConfigsChanged;

            // The null-conditional covers the first call, when no subscription exists yet.
            Subscription?.Unsubscribe();

            #region

            var getEvent = Provider<IEventAggregator>.GetOrAdd().GetEvent<BoltOrShimProgressUpdateEvent>();

            Subscription = getEvent.Subscribe(UpdateProgress, ThreadOption.PublisherThread);

            #endregion

            PublishAsync(new XamlEventArgs(Common.ProgressUpdate, Messages.Initialized));
            SubProgressBarTitle = Messages.Initialized;

            // The stored colours are loaded while the ColorConfig handlers are detached; they are
            // attached again right after.
            GetColorDataFromDb();
            ColorConfig10.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig1.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig2.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig3.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig4.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig5.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig6.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig7.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig8.PropertyChanged += OnColorConfigPropertyChanged;
            ColorConfig9.PropertyChanged += OnColorConfigPropertyChanged;
            // Rows are rebuilt before CollectionChanged is subscribed, so the Clear and Add calls
            // in the load do not reach OnHoleDiameterColorConfigsChanged.
            LoadHoleDiameterColorConfigs();
            HoleDiameterColorConfigs.CollectionChanged += OnHoleDiameterColorConfigsChanged;
            // The loaded rows' edits are kept too (OnHoleDiameterColorConfigsChanged follows the rows added later).
            foreach (var row in HoleDiameterColorConfigs) row.PropertyChanged += OnHoleDiameterRowChanged;
            // One notification for both names lets the binding refresh the table and the empty
            // flag after the reload.
            NotifyListProperty(nameof(HoleDiameterColorConfigs), nameof(IsHoleDiameterConfigEmpty));


            #region

            // Reflection over this type's public properties: OnColorConfigPropertyChanged is added
            // to the view model's own PropertyChanged once for each property of type Color that is
            // found.
            this.GetType()
                .GetProperties()
                .Where(e => e.PropertyType == typeof(System.Windows.Media.Color))
                .ToList()
                .ForEach(j => PropertyChanged += OnColorConfigPropertyChanged);

            #region

            // Each of the ten slots is passed to SetColorActionCmdWrapper with its row name from
            // MyColorDialogResult.Row and true, wrapping SetBtnColor for that slot's config.
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig1),
                                     Domain.Common.MyColorDialogResult.Row.Row1.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig2),
                                     Domain.Common.MyColorDialogResult.Row.Row2.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig3),
                                     Domain.Common.MyColorDialogResult.Row.Row3.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig4),
                                     Domain.Common.MyColorDialogResult.Row.Row4.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig5),
                                     Domain.Common.MyColorDialogResult.Row.Row5.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig6),
                                     Domain.Common.MyColorDialogResult.Row.Row6.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig7),
                                     Domain.Common.MyColorDialogResult.Row.Row7.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig8),
                                     Domain.Common.MyColorDialogResult.Row.Row8.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig9),
                                     Domain.Common.MyColorDialogResult.Row.Row9.ToString(),
                                     true);
            SetColorActionCmdWrapper(() => SetBtnColor(ColorConfig10),
                                     Domain.Common.MyColorDialogResult.Row.Row10.ToString(),
                                     true);

            #endregion

            // Runs last, after the stored configuration has been loaded.
            SetColorToHoleAction(true);

            #endregion
        }

        /// <summary>
        /// A new row always starts at diameter 8.0. If any row already has 8, the hint is shown
        /// instead, so the user must change that diameter before adding another row. For example,
        /// with rows 8 and 10, nothing is added.
        /// </summary>
        private void AddHoleDiameterColorRowAction()
        {
            if (HoleDiameterColorConfigs.Any(e => e.Diameter == 8))
            {
                Provider<IDialogService>.GetOrAdd().ShowMessage(Messages.Hint, Messages.AddHoleDiameterColorRowTip);
                return;
            }

            // Same default colours as the fallback rows in LoadHoleDiameterColorConfigs and
            // SaveHoleDiameterColorConfigsAsync.
            HoleDiameterColorConfigs.Add(new HoleDiameterColorConfigItem
                                         {
                                             Diameter = 8.0,
                                             PositiveHex = "#00FF00",
                                             ReverseHex = "#FF0000"
                                         });
        }
    }
}
