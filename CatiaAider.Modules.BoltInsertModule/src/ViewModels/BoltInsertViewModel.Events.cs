using System.Windows.Xaml.EventAggregator;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels;
/// <summary>
/// Bolt shim ViewModel Events
/// </summary>
public partial class BoltInsertViewModel
{
    /// <summary>
    /// 更新进度
    /// </summary>
    /// <param name="obj"></param>
    public void UpateProgress(BoltOrShimProgressUpdateEventArgs obj)
    {
        // The value is zeroed first so the old value never sits above a smaller new maximum while
        // the bar updates.
        SubProgressBarValue = 0;
        SubProgressBarTitle = obj.ProgressUpdateMsg;
        SubProgressBarMax = obj.ProgressUpdateMaxStep;
        SubProgressBarValue = obj.ProgressUpdateValueStep;
    }
}
