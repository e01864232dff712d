/*
 * Exports the visible leaf parts of the open CATIA product. ExportParts requires a product
 * document that exists on disk and an active window, then asks for a format name and stores the
 * match in the shared StaticSource.ExportFileFormat. It then waits for the user to pick a Product
 * and gathers shown leaves with PartSelect. The leaves go to RenderOccultationGeometry with the
 * document path, and StaticSource.ErrorText decides the final message. GetShowMode reuses the
 * document's selection to read visibility, so it empties that selection.
 */
using System;
using System.Collections.Generic;
using INFITF;
using CATIA = INFITF.Application;
using ProductStructureTypeLib;
using MECMOD;
using PartDocument = MECMOD.PartDocument;
using CatiaAider.Tools;
using CatiaAider.Modules.VolumFormateModule.Models;
using System.IO;

namespace CatiaAider.Modules.VolumFormateModule.Service
{
    public partial class ExportAllPart
    { 
        private void ExportParts()
        {
            var catia = StaticSource.CatiaApplication;
            var doc = StaticSource.CatiaDocument;
            // The prompt shows in three cases: the document is not a product (the parts are read
            // from a product), there is no active window, or no file exists at its FullName.
            if (doc is not ProductDocument ||
                catia.ActiveWindow is null ||
                !File.Exists(doc.FullName))
            {
                AppartenanceWindow.ShowDialog("请先打开文档");
                return;
            }
            string misilName =AppartenanceWindow.ShowDialog("请输入导出格式", "导出格式");
            // The reply must equal an enum member name exactly and case-sensitively: "STEP"
            // selects STEP, but "step" or a cancelled dialog falls to default and returns before
            // any selection or export.
            switch (misilName)
            {
                case nameof(FileFormat.model):
                    StaticSource.ExportFileFormat = FileFormat.model;
                    break;
                case nameof(FileFormat.jt):
                    StaticSource.ExportFileFormat = FileFormat.jt;
                    break;
                case nameof(FileFormat.STEP):
                    StaticSource.ExportFileFormat = FileFormat.STEP;
                    break;
                case nameof(FileFormat.IGES):
                    StaticSource.ExportFileFormat = FileFormat.IGES;
                    break;
                default:
                    return;
            }
            // 创建选择的 Selection 对象
            var activeDocument = catia.ActiveDocument;
            if (activeDocument is null)
            {
                return;
            }
            Selection oSel = activeDocument.Selection;
            // 4. 选择 CATProduct 节点
            string status;
            // SelectElement2 waits for the user to pick an element of type Product. Only the
            // result "Normal" leads on; any other result ends the method without a message.
            status = oSel.SelectElement2(new object[] { "Product" }, "提示：选择一个", false);
            // 5. 判断用户是否选择了对象
            if (status == "Normal")
            {
                // Only a completed selection reaches the export. The format chosen above stays set even when
                // the selection does not succeed.
                ProductDocument productDocument = catia.ActiveDocument as ProductDocument;
                List<Product> selectedProducts = new List<Product>();
                // The walk starts at the active document's root product, not at the picked
                // element, and fills the list depth-first.
                PartSelect(productDocument.Product, selectedProducts);
                // For "Asm.CATProduct" this gives "Asm"; Replace removes every exact-case
                // occurrence of the extension.
                string chmodoPath = catia.ActiveDocument.FullName.Replace(".CATProduct", "");
                RenderOccultationGeometry(selectedProducts, chmodoPath);
                DeveloperAPISource.MessageBoxInfo(string.IsNullOrEmpty(StaticSource.ErrorText) ? "导出成功!" : "导出成功!但有错误产生。请导出车间文件操作单查看\n" + StaticSource.ErrorText);
            }
        }
        private static bool IsEnabled()
        {
            return true;
        }
        /// <summary>
        /// 第一步 先检测是否有子节点
        /// </summary>
        /// <param name="product">传入的节点</param>
        /// <param name="selectedProducts">创建一个容器</param>
        public void PartSelect(Product product, List<Product> selectedProducts)
        {
            // Only leaves are tested for visibility. A node with children is always recursed into,
            // whatever its own show state.
            foreach (Product komponent in product.Products)
            {
                if (komponent is null)
                    continue;
                // The child is fetched again by its name through the parent's Products collection,
                // and that result is the one examined.
                ProductStructureTypeLib.Product product1 = product.Products.Item(komponent.Name);
                if (product1 is null)
                    continue;

                if (product1.Products.Count > 0)
                    PartSelect(product1, selectedProducts);
                else
                {
                    CATIA? catia = StaticSource.CatiaApplication;
                    if (catia.ActiveDocument is not ProductDocument pd)
                        continue;

                    // A leaf is kept only when it has a reference product (the part it shows).
                    var refProduct = product1.ReferenceProduct;
                    if (refProduct == null)
                        continue;
                    if (GetShowMode(product1))
                        selectedProducts.Add(product1);
                }
            }
            return;
        }

        /// <summary>
        /// 此方法检测一个产品是否是显示状态（一次仅一级层一级）
        /// </summary>
        /// <param name="oProduct"></param>
        /// <returns></returns>
        public bool GetShowMode(Product oProduct)
        {
            // Clearing before adding makes GetShow read only oProduct; clearing afterwards leaves
            // the document with an empty selection, so any earlier user selection is lost.
            var selection = StaticSource.CatiaDocument.Selection;
            selection.Clear();
            selection.Add(oProduct);
            selection.VisProperties.GetShow(out var show);
            selection.Clear();
            // Only the shown attribute returns true; every other visibility value returns false.
            return show == CatVisPropertyShow.catVisPropertyShowAttr;
        }
    }
}
