using Prism.Events;

namespace System.Windows.Xaml.EventAggregator;

/// <summary>
/// Progress of a bolt, shim or colour run, published step by step; the pages' progress bars subscribe to it.
/// </summary>
public class BoltOrShimProgressUpdateEvent : PubSubEvent<BoltOrShimProgressUpdateEventArgs>
{
}

/// <summary>
/// One progress step: a title (the item being worked on), the current step and the total. The pages read the
/// same values under their own names (bolt insert, hole check, set colour).
/// </summary>
public class BoltOrShimProgressUpdateEventArgs
{
    public BoltOrShimProgressUpdateEventArgs()
    {
    }

    public BoltOrShimProgressUpdateEventArgs(string updateInfo, int currentNumber, int totalNumber)
    {
        ProgressUpdateMsg = updateInfo;
        ProgressUpdateValueStep = currentNumber;
        ProgressUpdateMaxStep = totalNumber;
    }

    public string ProgressUpdateMsg { get; set; }

    public int ProgressUpdateMaxStep { get; set; }

    public int ProgressUpdateValueStep { get; set; }

    /// <summary>The run was cancelled; the step values are those of the last step.</summary>
    public bool IsCanceled { get; set; }

    public string UpdateInfo { get => ProgressUpdateMsg; set => ProgressUpdateMsg = value; }

    public int TotoalNumer { get => ProgressUpdateMaxStep; set => ProgressUpdateMaxStep = value; }

    public int CurrentNumber { get => ProgressUpdateValueStep; set => ProgressUpdateValueStep = value; }

    public string CurrentModelName { get => ProgressUpdateMsg; set => ProgressUpdateMsg = value; }

    public int Total { get => ProgressUpdateMaxStep; set => ProgressUpdateMaxStep = value; }

    public int Step { get => ProgressUpdateValueStep; set => ProgressUpdateValueStep = value; }

    public int CurrentStep { get => ProgressUpdateValueStep; set => ProgressUpdateValueStep = value; }
}
