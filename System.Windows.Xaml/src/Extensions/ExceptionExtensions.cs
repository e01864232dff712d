namespace System.Windows.Xaml.Extensions;

public static class ExceptionExtensions
{
    /// <summary>
    /// The message of the exception and of each inner one, then where it was thrown, for a log line.
    /// </summary>
    public static string GetDetailMessage(this Exception exception)
    {
        var text = exception.Message;
        for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
            text += " → " + inner.Message;
        return $"{text}{Environment.NewLine}{exception.StackTrace}";
    }
}
