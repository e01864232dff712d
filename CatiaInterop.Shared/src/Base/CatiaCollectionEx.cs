namespace CatiaInterop.Shared.Base;

using System;
using System.Collections.Generic;
using System.Linq;
using INFITF;

public static class CatiaCollectionEx
{
    /// <summary>The items of a CATIA collection that are of type T and pass the filter, in order.</summary>
    public static IEnumerable<T> ToEnumerable<T>(this Collection collection, Func<T, bool> predicate) =>
        collection.OfType<T>().Where(predicate);

    /// <summary>The selected elements by their 1-based index.</summary>
    public static IEnumerable<KeyValuePair<int, object>> Elements(this Selection selection)
    {
        for (var i = 1; i <= selection.Count; i++)
            yield return new KeyValuePair<int, object>(i, selection.Item(i));
    }
}
