using System;

namespace CatiaAider.Extensions;

/// <summary>
/// A counting progress: starts at value, lets init set the condition (Set), then shows each step while the
/// condition holds for Value and counts on, and calls done at the end. Runs on the calling thread.
/// </summary>
public class IntProgress
{
    private Func<int, bool> _condition = value => false;

    public IntProgress(int value, int minimum, int maximum, int interval, string title, object owner,
        Action<IntProgress> done, Action<IntProgress> init, Action<IntProgress> step)
    {
        Value = value;
        Minimum = minimum;
        Maximum = maximum;
        init?.Invoke(this);
        while (_condition(Value))
        {
            step?.Invoke(this);
            Value++;
        }
        done?.Invoke(this);
    }

    public int Value { get; private set; }
    public int Minimum { get; }
    public int Maximum { get; }

    /// <summary>The condition on Value under which counting goes on.</summary>
    public void Set(Func<int, bool> condition) => _condition = condition;
}
