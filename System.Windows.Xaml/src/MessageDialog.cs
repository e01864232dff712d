using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using CatiaAider.UserControls.Views;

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
        // True when closed with OK; false for "show log" or the close button. Shown on the UI thread
        // whichever thread asks.
        return Application.Current.Dispatcher.Invoke(() =>
        {
            var box = new MyMessageBoxView
            {
                Title = messageTitle,
                DataContext = new { Message = string.IsNullOrEmpty(erroContent) ? messageContent : messageContent + "\n\n" + erroContent }
            };
            // Callers also pass a title here; only a colour is used.
            try { box.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(borderColorHex)); }
            catch (Exception) { }
            return box.ShowDialog() == true;
        });
    }

    /// <summary>
    /// 不含标题栏的消息弹框显示
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static bool MsgShow(string borderColorHex, string cnMessage, string enMessage, string erroContent = "")
    {
        var message = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? cnMessage : enMessage;
        return MyMessageBoxShow(borderColorHex, "", message, erroContent);
    }
}
