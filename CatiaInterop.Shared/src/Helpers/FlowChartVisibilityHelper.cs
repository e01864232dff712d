/*
 * Adds products to a CATIA selection by walking Product.Products recursively. None of these
 * methods hides anything itself; they only fill the selection for the caller to act on.
 * SelectAllProducts and HideProduct add the same set, the product and all its descendants, while
 * HideAllChildren leaves the parent out.
 */
using INFITF;
using ProductStructureTypeLib;
using CatiaInterop.Shared.Models;

namespace CatiaInterop.Shared.Helpers
{
    /// <summary>
    /// 流程图可视化控制逻辑
    /// </summary>
    public static class FlowChartVisibilityHelper
    {
        /// <summary>
        /// 选择整个产品树
        /// </summary>
        public static void SelectAllProducts(Product product, Selection selection)
        {
            selection.Add(product);
            foreach (Product prod in product.Products)
                SelectAllProducts(prod, selection);
        }

        /// <summary>
        /// 将所有子对象加入选择集（用于隐藏）
        /// </summary>
        public static void HideAllChildren(Product parentProduct, Selection selection)
        {
            foreach (Product child in parentProduct.Products)
            {
                selection.Add(child);
                HideAllChildren(child, selection);
            }
        }

        /// <summary>
        /// 将整个产品树加入选择集（用于隐藏）
        /// </summary>
        public static void HideProduct(Product product, Selection selection)
        {
            selection.Add(product);
            HideAllChildren(product, selection);
        }
    }
}
