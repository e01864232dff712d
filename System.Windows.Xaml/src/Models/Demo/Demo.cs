// .NET6

namespace System.Windows.Xaml.Models.Demo
{
    /// <summary>
    /// Declares no members, so it carries no state and no behavior.
    /// </summary>
    public class Demo
    {
    }
}
