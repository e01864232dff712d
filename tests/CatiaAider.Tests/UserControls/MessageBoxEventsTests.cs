using CatiaAider.UserControls.Views;
using Xunit;

namespace CatiaAider.Tests.UserControls;

// The message box's show-log button ends in MessageBoxEvents.RaiseShowLogRequested, which the main
// view model subscribes to in order to open the log view.
public class MessageBoxEventsTests
{
    [Fact]
    public void ShowLogRequest_ReachesEachSubscriberOnce_AndNoneAfterUnsubscribing()
    {
        MessageBoxEvents.RaiseShowLogRequested(); // no subscriber: nothing happens

        int first = 0, second = 0;
        System.Action a = () => first++, b = () => second++;
        MessageBoxEvents.ShowLogRequested += a;
        MessageBoxEvents.ShowLogRequested += b;
        try
        {
            MessageBoxEvents.RaiseShowLogRequested();
            Assert.Equal((1, 1), (first, second));

            MessageBoxEvents.ShowLogRequested -= a;
            MessageBoxEvents.RaiseShowLogRequested();
            Assert.Equal((1, 2), (first, second));
        }
        finally
        {
            MessageBoxEvents.ShowLogRequested -= a;
            MessageBoxEvents.ShowLogRequested -= b;
        }
    }
}
