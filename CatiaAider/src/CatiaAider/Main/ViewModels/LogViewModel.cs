/*
 * Shows the shared log service's entries as a list that can be filtered by level, for a WPF log
 * window. The constructor copies the existing entries into a master list, subscribes to new ones,
 * and builds the filtered list from three level flags. Changing a flag replaces the filtered
 * collection as a whole, while a new entry is appended to both lists in place; both paths refresh
 * the count and status texts. Commands clear the log, copy the visible rows as text, or open the
 * log file beside the program.
 */
using Microsoft.Extensions.DependencyInjection;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Xaml;
using System.Windows.Xaml.Service;

namespace CatiaAider.Main.ViewModels
{
    public class LogViewModel : BindableBase
    {
        private readonly ILogService _log;
        private readonly DelegateCommand _clearCmd;
        private readonly DelegateCommand _copyAllCmd;
        private readonly DelegateCommand _openFileCmd;
        /// <summary>
        /// Master list of every entry since the last clear, in arrival order; the filtered list is
        /// always derived from it.
        /// </summary>
        private ObservableCollection<LogEntryViewModel> _allEntries = new ObservableCollection<LogEntryViewModel>();
        private ObservableCollection<LogEntryViewModel> _filteredEntries = new ObservableCollection<LogEntryViewModel>();
        private bool _showInfo = true;
        private bool _showWarning = true;
        private bool _showError = true;

        public LogViewModel()
        {
            _log = AppContainer.Instance.SP.GetRequiredService<ILogService>();
            foreach (LogEntry e in _log.Entries)
                _allEntries.Add(new LogEntryViewModel(e));
            // LogAdded comes on the logging thread; the bound lists change on the thread that made
            // this view model.
            var ui = SynchronizationContext.Current;
            // With no synchronization context at construction, the handler runs directly on the
            // raising thread. Post is asynchronous, so a new row appears only after the current UI
            // work finishes.
            _log.LogAdded += (s, e) => { if (ui == null) OnLogAdded(s, e); else ui.Post(_ => OnLogAdded(s, e), null); };

            _clearCmd = new DelegateCommand(OnClear);
            _copyAllCmd = new DelegateCommand(OnCopyAll);
            _openFileCmd = new DelegateCommand(OnOpenFile);
            // Runs after the master list is filled, so the first view already shows the existing
            // entries, filtered.
            RebuildFiltered();
        }

        public ObservableCollection<LogEntryViewModel> FilteredEntries
        {
            get => _filteredEntries;
            // The private setter raises PropertyChanged, so the bound view switches to each new
            // collection that RebuildFiltered creates.
            private set => SetProperty(ref _filteredEntries, value);
        }

        public bool ShowInfo
        {
            get => _showInfo;
            // The rebuild runs even when the value is unchanged; it also refreshes StatusText and
            // the count text.
            set { SetProperty(ref _showInfo, value); RebuildFiltered(); }
        }

        public bool ShowWarning
        {
            get => _showWarning;
            set { SetProperty(ref _showWarning, value); RebuildFiltered(); }
        }

        public bool ShowError
        {
            get => _showError;
            set { SetProperty(ref _showError, value); RebuildFiltered(); }
        }

        /// <summary>
        /// Nothing in this class raises change notification for these labels, so bindings read them
        /// only when they first bind.
        /// </summary>
        public string TitleText => StVar.IsCnUI ? "日志" : "Log";
        public string FilterText => StVar.IsCnUI ? "筛选：" : "Filter:";
        public string InfoText => StVar.IsCnUI ? "信息" : "Info";
        public string WarningText => StVar.IsCnUI ? "警告" : "Warning";
        public string ErrorText => StVar.IsCnUI ? "错误" : "Error";
        public string CopyAllText => StVar.IsCnUI ? "全部复制" : "Copy All";
        public string ClearText => StVar.IsCnUI ? "清除" : "Clear";
        public string OpenFileText => StVar.IsCnUI ? "打开文件" : "Open File";
        public string ColTime => StVar.IsCnUI ? "时间" : "Time";
        public string ColLevel => StVar.IsCnUI ? "级别" : "Level";
        public string ColSource => StVar.IsCnUI ? "来源" : "Source";
        public string ColMessage => StVar.IsCnUI ? "消息" : "Message";

        public string StatusText
        {
            get
            {
                List<string> active = new List<string>();
                if (ShowInfo) active.Add(InfoText);
                if (ShowWarning) active.Add(WarningText);
                if (ShowError) active.Add(ErrorText);
                // With Info and Error on, this gives "Showing: Info | Error"; with every flag off,
                // it gives "Showing: " followed by nothing.
                return (StVar.IsCnUI ? "显示：" : "Showing: ") + string.Join(" | ", active);
            }
        }

        /// <summary>
        /// Ten entries with only Warning shown, three of them warnings, gives "Total 10, showing
        /// 3".
        /// </summary>
        public string TotalCountText => StVar.IsCnUI
            ? $"共 {_allEntries.Count} 条，显示 {FilteredEntries.Count} 条"
            : $"Total {_allEntries.Count}, showing {FilteredEntries.Count}";

        public DelegateCommand ClearCommand => _clearCmd;
        public DelegateCommand CopyAllCommand => _copyAllCmd;
        public DelegateCommand OpenLogFileCommand => _openFileCmd;

        private void OnClear()
        {
            // Clears the service first, then the local copy; the rebuild then yields an empty
            // filtered list.
            _log.Clear();
            _allEntries.Clear();
            RebuildFiltered();
            RaisePropertyChanged(nameof(TotalCountText));
        }

        private void OnOpenFile()
        {
            try
            {
                // Resolved from the program's base directory, not the current working directory.
                string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "CatiaAider.log");
                if (!File.Exists(logPath))
                {
                    MessageBox.Show(StVar.IsCnUI ? "日志文件不存在。" : "Log file not found.");
                    return;
                }
                // Shell execution opens the file in whatever application is associated with it;
                // any failure reaches the catch below.
                Process.Start(new ProcessStartInfo(logPath) { UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Failed to open log file: " + ex.Message);
            }
        }

        private void OnCopyAll()
        {
            // Copies only the visible rows. The level is left-aligned and padded to five
            // characters, so Info becomes "[Info ]" and the columns line up.
            string text = string.Join(System.Environment.NewLine,
                FilteredEntries.Select(e => $"{e.TimeText}  [{e.LevelText,-5}]  {e.Source}  {e.Message}"));
            // An empty filtered list produces an empty string, and the clipboard is then left
            // untouched.
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetText(text);
        }

        /// <summary>
        /// Called on the UI thread through the post in the constructor, or directly when no context
        /// was captured.
        /// </summary>
        private void OnLogAdded(object sender, LogEntry e)
        {
            var vm = new LogEntryViewModel(e);
            _allEntries.Add(vm);
            // Only add to filtered if current filter permits
            if (ShouldShow(e.Level))
                FilteredEntries.Add(vm);
            RaisePropertyChanged(nameof(TotalCountText));
            RaisePropertyChanged(nameof(StatusText));
        }

        private void RebuildFiltered()
        {
            // Builds a new collection rather than editing the old one, so the bound view picks it
            // up through the property setter.
            FilteredEntries = new ObservableCollection<LogEntryViewModel>(
                _allEntries.Where(e => (e.Level == LogLevel.Info && ShowInfo)
                    || (e.Level == LogLevel.Warning && ShowWarning)
                    || (e.Level == LogLevel.Error && ShowError)));
            RaisePropertyChanged(nameof(TotalCountText));
            RaisePropertyChanged(nameof(StatusText));
        }

        /// <summary>
        /// Decides whether a single new entry joins the visible list without a full rebuild.
        /// </summary>
        private bool ShouldShow(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Info: return ShowInfo;
                case LogLevel.Warning: return ShowWarning;
                case LogLevel.Error: return ShowError;
                default: return true;
            }
        }
    }
}
