/*
 * Carries a text message and an optional count with an event. Both values stay writable after
 * construction, so a handler can change them before the raiser reads them back.
 */
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml;

/// <summary>
/// MessageEvent消息事件的定义
/// </summary>
public class MyEventArgs : EventArgs
{
    private string _message;
    private int _count;
    
    /// <summary>
    /// 构造方法
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public MyEventArgs(string message, int count)
    {
        _message = message;
        _count = count;
    }
    
    /// <summary>
    /// 构造方法
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public MyEventArgs(string message)
    {
        // Count keeps its default of 0 when only a message is given.
        _message = message;
    }

    public string Message
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _message;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _message = value;
    }

    public int Count
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _count = value;
    }
}
