/*
 * Gives the save result window its title, summary, log path and result rows, plus the captions of
 * its two buttons and whether the log path is shown.
 */
using CatiaAider.Modules.RePartNumberModule.Models;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels;

public class SaveTreeResultViewModel : BindableBase
{
    /// <summary>
    /// Both button captions have default Chinese texts, so callers pass them only to change the
    /// wording.
    /// </summary>
    public SaveTreeResultViewModel(string messageTitle, string summary, string logPath, ObservableCollection<SaveTreeResultItem> items, string ensureButton = "确定", string openLogButton = "打开日志")
    {
        MessageTitle = messageTitle;
        Summary = summary;
        LogPath = logPath;
        Items = items;
        EnsureContent = ensureButton;
        OpenLogContent = openLogButton;
        // The visibility is worked out once, here: a null or empty log path gives "Collapsed" and
        // any other gives "Visible". Setting LogPath later leaves it unchanged.
        LogPathVisibility = string.IsNullOrEmpty(logPath) ? "Collapsed" : "Visible";
    }

    public string MessageTitle
    {
        get;
        set;
    }
    
    public string Summary
    {
        get;
        set;
    }

    public string LogPath
    {
        get;
        set;
    }

    public ObservableCollection<SaveTreeResultItem> Items
    {
        get;
        set;
    }

    public string EnsureContent
    {
        get;
        set;
    }

    public string OpenLogContent
    {
        get;
        set;
    }

    public string LogPathVisibility
    {
        get;
        set;
    }
}
