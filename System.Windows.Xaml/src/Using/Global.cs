using Microsoft.Extensions.DependencyInjection;
using System.Windows.Xaml.Service;

namespace System.Windows.Xaml.Using;

/// <summary>
/// The program's shared state: its service provider and the command that is running.
/// </summary>
public class Global
{
    public static Global CurrentInst { get; } = new();

    /// <summary>Set by AppContainer.Build.</summary>
    public static IServiceProvider CurrentServiceProvider { get; set; }

    /// <summary>The document active in CATIA.</summary>
    public static INFITF.Document ActiveDoc => CatiaInterop.Shared.CatiaApp.Application?.ActiveDocument;

    /// <summary>Name of the command running now (the view that started it), null between commands.</summary>
    public string CurrentCommand { get; private set; }

    public void StartCommand(string name) => CurrentCommand = name;

    public void EndCommand() => CurrentCommand = null;
}

public static class MyLogger
{
    /// <summary>How many commands have run.</summary>
    public static long IncreaseCountNumber { get; set; }

    /// <summary>Logs the exception with its time stamp, under the command that raised it.</summary>
    public static void LogException(Exception exception, long timeStamp) =>
        Global.CurrentServiceProvider?.GetService<ILogService>()?.Error(exception, $"{Global.CurrentInst.CurrentCommand} {timeStamp}");
}
