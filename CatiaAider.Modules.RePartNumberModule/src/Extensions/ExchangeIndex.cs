/*
 * Declares a Displace extension method on ObservableCollection that takes an old and a new index
 * and returns true.
 */
using System.Collections.ObjectModel;

namespace CatiaAider.Modules.RePartNumberModule.Extensions;

public static class ExchangeIndex
{
    public static bool Displace<T>(this ObservableCollection<T> list, int oldIndex, int newIndex)
    {
        return true;
    }
}
