namespace System.Windows.Xaml.Events;

/// <summary>
/// A page's notice to whoever listens (published through the event aggregator): what happened, and a value.
/// </summary>
public class XamlEventArgs : EventArgs
{
    public XamlEventArgs(string name, object value = null)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public object Value { get; }
}

/// <summary>
/// A run to be confirmed by the user (IDialogService.Publish): its title, and what to do when it is cancelled.
/// </summary>
public class BoltOrShimParameter
{
    public string Title { get; set; }

    public Action CancelAction { get; set; }
}
