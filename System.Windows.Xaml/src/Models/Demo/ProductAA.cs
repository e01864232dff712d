/*
 * Subtype of ProductA whose public PartNumber and interface-only Products are stored apart from
 * the inherited members of the same names.
 */
using System.Collections.Generic;

namespace System.Windows.Xaml.Models.Demo
{
    public class ProductAA : ProductA, IProductGroup<ProductAA>
    {
        public string PartNumber { get; set; }
        IList<ProductAA> IProductGroup<ProductAA>.Products { get; set; }
    }
}
