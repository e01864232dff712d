/*
 * Groups static operations on CATIA Product objects that keep no shared state. Each method takes
 * its products, options and, for PasteBreakLinkPart, an event aggregator as arguments.
 */
using CatiaAider.Modules.BoltInsertModule.ViewModels;
using ProductStructureTypeLib;
using System.Collections.Generic;
using Prism.Events;

namespace CatiaAider.Modules.BoltInsertModule.Service;

public static class ProductDataService
{
    public static void PartSelect(Product product, List<Product> selectedProducts)
    {
    }

    #region 生成分级螺栓文件
    public static void PasteBreakLink(List<Product> selectedProductsToCopy, Product tagetProduct)
    {
    }

    public static void PasteBreakLinkPart(List<Product> selectedProductsToCopy, Product tagetProduct, IEventAggregator eventAggregator)
    {
    }
    #endregion

    public static Product InsertProductToStoreBoltORShim(Product targetProduct, string suffix, int deleteCharNumber, bool isSaveInProductFolder)
    {
        return null;
    }
}
