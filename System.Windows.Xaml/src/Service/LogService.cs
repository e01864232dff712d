/*
 * Keeps this run's log entries in memory and writes each one to a file. Info, Warning and Error
 * all go through Add, which stores the entry, appends a time-stamped line to CatiaAider.log and
 * then raises LogAdded. The list is locked on itself, readers get a copy, and the same lock keeps
 * file appends one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace System.Windows.Xaml.Service;

public enum LogLevel
{
    Debug,
    Info,
    Warning,
    Error
}

public class LogEntry
{
    public LogLevel Level { get; init; }
    public DateTime Time { get; init; }
    public string Message { get; init; }
    public string Source { get; init; }
}

public interface ILogService
{
    IEnumerable<LogEntry> Entries { get; }

    event EventHandler<LogEntry> LogAdded;

    void Info(string message, string source);

    void Warning(string message, string source);

    void Error(Exception exception, string source);

    void Clear();

    void SaveLog(string fileName, string content);

    Task<string> ReadFileContentAsync(string path);
}

/// <summary>
/// Keeps the entries of this run for the log window and appends each one to
/// &lt;base directory&gt;\log\CatiaAider.log.
/// </summary>
public class LogService : ILogService
{
    private readonly List<LogEntry> _entries = new();

    public static string LogFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");

    public IEnumerable<LogEntry> Entries
    {
        // Readers get an array copy, so they can enumerate it while new entries are added.
        get { lock (_entries) return _entries.ToArray(); }
    }

    public event EventHandler<LogEntry> LogAdded;

    public void Info(string message, string source) => Add(LogLevel.Info, message, source, message);

    public void Warning(string message, string source) => Add(LogLevel.Warning, message, source, message);

    /// <summary>
    /// The entry shows only the exception's message, while the file line gets ToString, with inner
    /// exceptions and the stack trace.
    /// </summary>
    public void Error(Exception exception, string source) => Add(LogLevel.Error, exception.Message, source, exception.ToString());

    /// <summary>Empties the list of this run; the file keeps what was written.</summary>
    public void Clear()
    {
        lock (_entries) _entries.Clear();
    }

    /// <summary>Appends the content as a line to the named file in the log folder.</summary>
    public void SaveLog(string fileName, string content)
    {
        // The folder is created on every call, so deleting it while the program runs causes no
        // failure.
        Directory.CreateDirectory(LogFolder);
        lock (_entries) File.AppendAllText(Path.Combine(LogFolder, fileName), content + Environment.NewLine);
    }

    public Task<string> ReadFileContentAsync(string path) => File.ReadAllTextAsync(path);

    private void Add(LogLevel level, string message, string source, string detail)
    {
        // Time is local time, and the file line uses the same value.
        var entry = new LogEntry { Level = level, Time = DateTime.Now, Message = message, Source = source };
        lock (_entries) _entries.Add(entry);
        SaveLog("CatiaAider.log", $"{entry.Time:yyyy-MM-dd HH:mm:ss.fff} [{level}] {source} {detail}");
        // The event is raised outside the lock, after the file write. If that write throws, the
        // entry is already in the list but no event is raised.
        LogAdded?.Invoke(this, entry);
    }
}
