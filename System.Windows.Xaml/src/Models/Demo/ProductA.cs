/*
 * Group that nests children of its own type; PartNumber is reachable only through an
 * IProductGroup<ProductA> reference.
 */
using System.Collections.Generic;

namespace System.Windows.Xaml.Models.Demo
{
    public class ProductA : IProductGroup<ProductA>
    {
        public IList<ProductA> Products { get; set; }
        string IProductGroup<ProductA>.PartNumber { get; set; }
    }
}
