using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Xaml.Service;
using CatiaAider.Modules.RePartNumberModule.Models;
using ProductStructureTypeLib;

namespace CatiaAider.Services;

/// <summary>
/// The renumbering tools' log file, &lt;base directory&gt;\log\RePartNumber.log, one time-stamped line per entry.
/// </summary>
public static class Logger
{
    private static readonly object Gate = new();

    public static string LogFile => Path.Combine(LogService.LogFolder, "RePartNumber.log");

    public static void InfoLineTimeStampToLogFile(string line) => Write($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {line}");

    public static void ErrorLine(string line) => Write($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [错误] {line}");

    private static void Write(string line)
    {
        lock (Gate)
        {
            Directory.CreateDirectory(LogService.LogFolder);
            File.AppendAllText(LogFile, line + Environment.NewLine);
        }
    }
}

/// <summary>The renumbering page's log: each entry goes to the log file with its status.</summary>
public class StatusLog
{
    public Task AddLog(string message, StatusType status)
    {
        Logger.InfoLineTimeStampToLogFile($"[{status}] {message}");
        return Task.CompletedTask;
    }
}

/// <summary>The leaf product being converted, and the view model converting it.</summary>
public record ConvertLeaf(Product oldProduct, object mvm);

/// <summary>What the part-replacement run hands from step to step.</summary>
public class FileEntityContainer : IDisposable
{
    public ConvertLeaf ConvertNextLeaf { get; set; }

    public void Dispose() => ConvertNextLeaf = null;
}
