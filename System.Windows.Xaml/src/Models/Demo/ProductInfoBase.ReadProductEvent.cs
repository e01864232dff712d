/*
 * Builds a tree of ProductInfoBase nodes from a CATIA product structure by recursing through each
 * product's children. A flat list of already-read nodes is searched first, by COM object reference
 * and by instance name, so a known product can be reused instead of rebuilt. Only products not
 * found there are built through GetProductInfoPart1. Names containing any entry of the ignore pool
 * are dropped along with their subtrees. Recursion stops at ProductInfoConst.ProductLimitLayer
 * and, when status display is requested, also at deactivated products.
 */
using CatiaInterop.Shared;
using INFITF;
using KnowledgewareTypeLib;
using MECMOD;
using ProductStructureTypeLib;
using SPATypeLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static CatiaInterop.Shared.CatiaApp;


namespace System.Windows.Xaml.Models.Demo
{
    public partial class ProductInfoBase
    {
        /// <summary>
        /// Static event shared by all instances, so the sender is always null and handlers get the
        /// MyEventArgs passed to OnReadProductEvent.
        /// </summary>
        public static event EventHandler ReadProductEvent;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void OnReadProductEvent(MyEventArgs arts)
        {
            ReadProductEvent?.Invoke(null, arts);
        }
 
        /// <summary>
        /// 获取产品结构
        /// 消除多次无用读取、提高效率
        /// </summary>
        /// <param name="product"></param>
        /// <param name="parentProduct"></param>
        /// <param name="parentProductInfo"></param>
        /// <param name="layerIndex"></param>
        /// <param name="isNeedShowStatus">是否需要显示状态 True显示 False不显示---该参数决定所有产品递归获取方式</param>
        /// <param name="isNeedSubLayer">是否需要遍历子层级</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ProductInfoBase GetProductInfoTree(
            ProductStructureTypeLib.Product product,
            ProductStructureTypeLib.Product parentProduct,
            ProductInfoBase parentProductInfo,
            int layerIndex,
            bool isNeedShowStatus,
            bool isNeedSubLayer,
            List<ProductInfoBase> allProductInfoList,
            int maxLayer,
            List<string> ignoredNamePool,
            bool eachAllNew = false)
        {


            #region 1、检验 
            // Both the product and its parent are required, so even the root call must supply a
            // parent product.
            if (product == null || parentProduct == null)
            {
                return null;
            }
            try
            {
                // These calls only probe the COM objects, and a COMException from either turns
                // into a null result. The recursive caller then leaves that child out.
                var _ = parentProduct.FindChild(product);
                product.PartNumber.ToString();
            }
            catch (COMException ex)
            {
                return null;
            }
            #endregion

            #region 2、当前结构
            ProductInfoBase productInfo = null;
            {
                try
                {
                    #region 1、精准匹配单个，
                    //精准匹配单个，构造器->平凡循环查找【精】
                    ProductInfoBase pInfo = null;
                    if (!eachAllNew)
                    {
                        // Linear search by reference equality of the COM wrapper. Recursive calls
                        // do not forward eachAllNew, so only the top call can skip this reuse.
                        for (int i = 0; i < allProductInfoList.Count; i++)
                        {
                            if (allProductInfoList[i].Product == product)
                            {
                                pInfo = allProductInfoList[i];
                                break;
                            }
                        }
                    }

                    //判断在层级化集合中是否有存在当前名称（除名字池外）的可能性【优化1】
                    var hasSameNameProduct = allProductInfoList.Where(e => e.InstanceName == product.Name);
                    //忽略关键字字典
                    var ignored = ignoredNamePool.Any(e => product.Name.Contains(e));
                    // The match is by substring, so a pool entry "Std" drops "StdBolt.1" together
                    // with everything beneath it.
                    if (ignored)
                    {
                        return null;
                    }

                    //重名直接查树
                    if (hasSameNameProduct != null && allProductInfoList.Count > 0 && !eachAllNew)
                    {


                        //忽略已经有的文档（名字池）
                        if (ignoredNamePool.Any(e => hasSameNameProduct.Any(z => z.Product.Name == e)))
                        {
                            // When a same-named entry's product name equals a pool entry, the
                            // first same-named entry matching no pool name is returned as is,
                            // without reading its children again.
                            pInfo = hasSameNameProduct.FirstOrDefault(e => ignoredNamePool.All(z => e.Product.Name != z));
                            if (pInfo != null)
                            {
                                // The stored depth is rewritten relative to maxLayer on the shared
                                // entry itself. For example, maxLayer 5 and a stored 2 give 3, and
                                // reusing the entry again later gives 5 - 3 = 2.
                                pInfo.LayerIndex = maxLayer - pInfo.LayerIndex;
                                return pInfo;
                            }
                        }

                        //没得重名直接没得
                        pInfo = hasSameNameProduct.FirstOrDefault(e => e.Product == product);
                        // An entry with the same instance name and the same Product reference
                        // returns early, so it keeps its previously built ProductInfos instead of
                        // getting new children.
                        if (pInfo != null)
                        {
                            pInfo.LayerIndex = maxLayer - pInfo.LayerIndex;
                            return pInfo;
                        }
                    }
                    #endregion
                    #region 2、当前层级
                    // The else branch is reached only when the reference search found an entry
                    // whose InstanceName differs from product.Name, or the list was empty, or
                    // eachAllNew was set.
                    if (pInfo == null)
                    {
                        // A fresh node is built at this layer under the given parent.
                        productInfo = GetProductInfoPart1(product, parentProduct, parentProductInfo, layerIndex);
                    }
                    else
                    {
                        //2.0重新设置部分信息
                        //2.1
                        pInfo.LayerIndex = layerIndex;
                        // The reused node is re-parented to its current position, so its tree
                        // links reflect this traversal and not the one that first built it.
                        pInfo.ParentProductInfo = parentProductInfo;
                        pInfo.ParentDocPath = parentProductInfo != null && parentProductInfo.DocPath != null ? parentProductInfo.DocPath : null;
                        // For ParentPartNumber, a parent with no extension gives null, a
                        // CATProcess parent gives its own PartNumber, and any other parent gives
                        // the COM parent product's PartNumber.
                        pInfo.ParentPartNumber = string.IsNullOrEmpty(parentProductInfo?.ExtensionName)
                            ? null
                            : parentProductInfo.ExtensionName == "CATProcess"
                                ? parentProductInfo.PartNumber
                                : parentProduct.PartNumber;
                        //2.2
                        pInfo.ExtensionName = parentProductInfo != null && parentProductInfo.DocPath != null ? System.IO.Path.GetExtension(pInfo.DocPath) : null;

                        productInfo = pInfo;
                    }
                    #endregion
                }
                catch (System.Exception e)
                {
                    // The rethrow keeps the original stack trace, so a failure while matching or
                    // building propagates to the caller unchanged.
                    throw;
                }
            }

            #endregion

            #region 4、子结构
            // Children are read at layerIndex + 1, so descent stops at the node whose layer equals
            // ProductLimitLayer. With isNeedShowStatus set, deactivated products keep their node
            // but are not expanded.
            if (isNeedSubLayer
                && (layerIndex != ProductInfoConst.ProductLimitLayer)
                && (isNeedShowStatus ? product.IsActivated : true)
            )
            {
                if (product.Products.Count > 0)
                {
                    foreach (ProductStructureTypeLib.Product item in product.Products)
                    {
                        // Null or destroyed children are skipped before any COM call is made on
                        // them.
                        if (item == null || item.IsDestroyed)
                        {
                            continue;
                        }

                        #region 读取子结构
                        // Every child is read with isNeedSubLayer true, so sub-layers are skipped
                        // only below the top call when that call asked for it.
                        var tempProductInfo = GetProductInfoTree(item, product, productInfo, layerIndex + 1,
                            isNeedShowStatus, true, allProductInfoList, maxLayer, ignoredNamePool);
                        if (tempProductInfo is not null)
                        {
                            // Children that came back null, because they were ignored or failed
                            // the probe, are left out. ProductInfos therefore holds only children
                            // that could be read.
                            productInfo.ProductInfos.Add(tempProductInfo);
                        }
                        #endregion
                    }
                }

            }
            #endregion

            return productInfo;
        }
    }
}
