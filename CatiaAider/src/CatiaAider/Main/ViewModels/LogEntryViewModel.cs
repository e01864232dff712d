/*
 * Wraps a LogEntry for display: its fields are passed through read-only, and a formatted time, a
 * short level label and a level-colored brush are derived from it.
 */
using System.Windows.Media;
using System.Windows.Xaml.Service;

namespace CatiaAider.Main.ViewModels
{
    public class LogEntryViewModel
    {
        private readonly LogEntry entry;

        public LogEntryViewModel(LogEntry entry)
        {
            this.entry = entry;
        }

        public LogLevel Level => entry.Level;
        /// <summary>
        /// 24-hour time with milliseconds, e.g. 14:05:09.123.
        /// </summary>
        public string TimeText => entry.Time.ToString("HH:mm:ss.fff");
        public string Message => entry.Message;
        public string Source => entry.Source;

        /// <summary>
        /// Any level other than Info, Warning or Error, including Debug, shows as "DEBUG".
        /// </summary>
        public string LevelText => entry.Level switch
        {
            LogLevel.Info => "INFO",
            LogLevel.Warning => "WARN",
            LogLevel.Error => "ERROR",
            _ => "DEBUG"
        };

        /// <summary>
        /// Each read creates a new brush, except unmatched levels, which share the built-in gray
        /// brush.
        /// </summary>
        public Brush LevelBackground => entry.Level switch
        {
            LogLevel.Info => new SolidColorBrush(Color.FromRgb(33, 150, 243)),   // Blue
            LogLevel.Warning => new SolidColorBrush(Color.FromRgb(255, 152, 0)),  // Orange
            LogLevel.Error => new SolidColorBrush(Color.FromRgb(244, 67, 54)),   // Red
            _ => Brushes.Gray
        };
    }
}
