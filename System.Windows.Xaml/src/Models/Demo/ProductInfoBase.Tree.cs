using System.Collections.ObjectModel;

namespace System.Windows.Xaml.Models.Demo
{
    /// <summary>
    /// The tree names the modules walk a node by: Parent is ParentProductInfo and Children is
    /// ProductInfos (made on first use).
    /// </summary>
    public partial class ProductInfoBase
    {
        public ProductInfoBase Parent
        {
            get => ParentProductInfo;
            set => ParentProductInfo = value;
        }

        public ObservableCollection<ProductInfoBase> Children => ProductInfos ??= new ObservableCollection<ProductInfoBase>();

        /// <summary>Appends the child and makes this node its parent.</summary>
        public void Add(ProductInfoBase child)
        {
            child.Parent = this;
            Children.Add(child);
        }
    }
}
