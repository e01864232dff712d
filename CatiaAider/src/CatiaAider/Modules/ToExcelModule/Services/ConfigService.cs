using System.Diagnostics;
using System.Windows.Xaml.ProgramConfig;

namespace CatiaAider.Modules.ToExcelModule.Services;

/// <summary>One setting: its key and its text.</summary>
public class SysConfig
{
    public string Key { get; set; }

    public string Value { get; set; }
}

/// <summary>The ToExcel pages' settings, kept in the user's settings (IAppConfig) under their keys.</summary>
public class ConfigService
{
    private readonly IAppConfig _appConfig;

    public ConfigService(IAppConfig appConfig) => _appConfig = appConfig;

    /// <summary>The stored text, "" when the key was never saved.</summary>
    public string GetConfig(string key) => _appConfig.GetValue(key);

    public void SaveConfig(SysConfig config) => _appConfig.SetValue(config.Value ?? "", config.Key);

    /// <summary>Opens a settings file or folder with the program the system associates with it.</summary>
    public void OpenConfigPath(string path) => Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
}
