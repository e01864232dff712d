/*
 * Raises care tips from one one-shot timer that switches between a wait, whose length Mode picks,
 * and a fixed show period. A tick either shows the next tip and arms the show period, or, if a tip
 * is up, calls Start, which ends it and arms the next wait. Start, the Mode setter and the timer
 * callback share _showing and _next under a lock on the timer.
 */
using System.Threading;

namespace System.Windows.Xaml.CareTips;

public enum CareTipMode
{
    Normal,
    Reduced,
    Off
}

public class CareTip
{
    public string Zh { get; init; }
    public string En { get; init; }
}

public interface ICareTipService
{
    event Action<CareTip> TipTriggered;

    event Action TipEnded;

    CareTipMode Mode { get; set; }

    void Start();
}

/// <summary>
/// Reminders for the user's health: a tip every 45 minutes (Normal) or 2 hours (Reduced), none when
/// Off; each stays up for 15 seconds.
/// </summary>
public class CareTipService : ICareTipService
{
    private static readonly CareTip[] Tips =
    {
        new() { Zh = "已经工作很久了，起身活动一下吧。", En = "You have been working for a while: stand up and stretch." },
        new() { Zh = "记得喝水。", En = "Remember to drink some water." },
        new() { Zh = "让眼睛休息一下，看看远处。", En = "Rest your eyes: look at something far away." },
    };

    private static readonly TimeSpan ShowFor = TimeSpan.FromSeconds(15);
    private readonly Timer _timer;
    private CareTipMode _mode;
    private bool _showing;
    private int _next;

    /// <summary>
    /// The timer is created without a due time, so nothing fires until Start runs or Mode is set.
    /// </summary>
    public CareTipService() => _timer = new Timer(_ => OnTick());

    public event Action<CareTip> TipTriggered;

    public event Action TipEnded;

    public CareTipMode Mode
    {
        get => _mode;
        set
        {
            _mode = value;
            // Setting Mode restarts the wait at once, so a change from Normal to Off also removes
            // a tip that is showing.
            Start();
        }
    }

    /// <summary>(Re)starts the wait for the next tip; a tip on show ends first.</summary>
    public void Start()
    {
        lock (_timer)
        {
            // The tip is ended before the timer is re-armed, so TipEnded always comes before the
            // next TipTriggered.
            if (_showing) End();
            _timer.Change(Mode switch
            {
                CareTipMode.Normal => TimeSpan.FromMinutes(45),
                CareTipMode.Reduced => TimeSpan.FromHours(2),
                _ => Timeout.InfiniteTimeSpan
            }, Timeout.InfiniteTimeSpan);
        }
    }

    private void OnTick()
    {
        lock (_timer)
        {
            if (_showing)
            {
                // A tick while a tip is showing means the show period is over, so Start ends the
                // tip and arms the next wait.
                Start();
                return;
            }
            _showing = true;
            // The tips rotate: _next values 0, 1, 2 and 3 give tips 0, 1, 2 and then 0 again.
            // Handlers run while the lock is held.
            TipTriggered?.Invoke(Tips[_next++ % Tips.Length]);
            _timer.Change(ShowFor, Timeout.InfiniteTimeSpan);
        }
    }

    private void End()
    {
        _showing = false;
        TipEnded?.Invoke();
    }
}
