namespace CatiaInterop.Shared.Helpers;

using System.Collections.Generic;
using System.Linq;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;

/// <summary>Project extensions on CATIA's selection and documents (not members of CATIA itself).</summary>
public static class SelectionEx
{
    /// <summary>The first selected object of the type (an element's value, else the product it was picked in); null when none.</summary>
    public static T First<T>(this Selection selection) where T : class
    {
        for (var i = 1; i <= (selection?.Count ?? 0); i++)
        {
            var element = selection.Item(i);
            if ((element.Value as T ?? element.LeafProduct as T) is { } found) return found;
        }

        return null;
    }

    extension(Selection selection)
    {
        /// <summary>The selected objects, in order.</summary>
        public IEnumerable<AnyObject> Elements1 =>
            Enumerable.Range(1, selection.Count).Select(i => selection.Item(i).Value).ToList();
    }

    extension(Document document)
    {
        /// <summary>The root product of a product or part document; null for other documents.</summary>
        public Product Product => (document as ProductDocument)?.Product ?? (document as PartDocument)?.Product;

        /// <summary>The document as a plain CATIA object (its named items are read through GetItem).</summary>
        public AnyObject AnyObject => document;
    }

    /// <summary>A reference to an object of the document's part; an object that already is a reference is returned as it is.</summary>
    public static Reference CreateReferenceFromObject(this Document document, AnyObject element) =>
        element as Reference ?? ((PartDocument)document).Part.CreateReferenceFromObject(element);
}
