/*
 * Hands only the notification's body to MessageDialog.MyMessageBoxShow and passes empty strings
 * for its other three arguments.
 */
namespace System.Windows.Xaml.Service;

public class PopupWindowMessage
{
    public string NotificationBody { get; set; }
}

public interface IPopupService
{
    void CreatePopUpWindow(PopupWindowMessage message);
}

/// <summary>Shows the notification in the program's message box.</summary>
public class PopupService : IPopupService
{
    public void CreatePopUpWindow(PopupWindowMessage message) =>
        MessageDialog.MyMessageBoxShow("", "", message.NotificationBody, "");
}
