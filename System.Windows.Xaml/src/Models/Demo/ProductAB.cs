/*
 * Subtype of ProductA whose public PartNumber and interface-only Products are stored apart from
 * the inherited members of the same names.
 */
using System.Collections.Generic;

namespace System.Windows.Xaml.Models.Demo
{
    public class ProductAB : ProductA, IProductGroup<ProductAB>
    {
        public string PartNumber { get; set; }
        IList<ProductAB> IProductGroup<ProductAB>.Products { get; set; }
    }
}
