using System.Runtime.CompilerServices;
using System.Windows.Xaml.Window;

namespace System.Windows.Xaml;

/// <summary>
/// 消息弹框
/// </summary>
public class MessageDialog
{
    private static MessageDialog _instance;

    [MethodImpl(MethodImplOptions.NoInlining)] public static MessageDialog GetInstance()
    {
        return default!;
    }

    /// <summary>
    /// 全内容的消息弹框显示, 同时涵盖标题栏
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static bool MyMessageBoxShow(string borderColorHex, string messageTitle, string messageContent, string erroContent, string ensureButton = null, string cancelButton = null)
    {
        return true;
    }

    /// <summary>
    /// 不含标题栏的消息弹框显示
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static bool MsgShow(string borderColorHex, string cnMessage, string enMessage, string erroContent = "")
    {
        return true;
    }
}
