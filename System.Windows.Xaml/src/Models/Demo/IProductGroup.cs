using System.Collections.Generic;

namespace System.Windows.Xaml.Models.Demo
{
    /// <summary>A product with its sub-products.</summary>
    public interface IProductGroup<T>
    {
        IList<T> Products { get; set; }

        string PartNumber { get; set; }
    }

    /// <summary>Marks the display copies of a product tree node (one per module).</summary>
    public interface IProductInfoDTOBase<T>
    {
    }
}
