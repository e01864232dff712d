/*
 * Drives CATIA assembly edits from a WPF view through four commands that FinalAction builds and
 * routes through ExcuteAction. Part replacement walks the selected leaf products and builds a new
 * product from each leaf's children. It rescales their placements by unit factors taken from the
 * first leaf and the leaf's parent. It then hands the old and new products to
 * ReplaceProductDocument, which picks one of two CatAssembly routines by whether the old document
 * is in the application's Documents collection. Assembly conversion rebuilds each selected product
 * from its children, saves it as a .CATPart and removes the old one. The other two commands pass
 * bound inputs to shared CATIA helpers.
 */
using CatiaAider.Component;
using CatiaAider.General.ExtensionClass;
using CatiaAider.Modules.RePartNumberModule.Exceptions;
using CatiaAider.Services;
using Prism.Commands;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Xaml.Extensions;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;
using Vanara.PInvoke;
using Document = INFITF.Document;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels
{
    public partial class OthreRePartNumberViewModel : MyBindableBase
    {
        public DelegateCommand PartReplaceProductCommand { get; set; }
        public DelegateCommand PrdConvertToPartCommand { get; set; }
        public DelegateCommand RePartNumberByFatherCommand { get; set; }
        public DelegateCommand UpdateSymmetryCommand { get; set; }

      
        /// <summary>
        /// RePartNumberByFatherAnimate, PartReplaceProductAnimation and IsUpdateSymBtnAnimate are
        /// each cleared when their command starts and set again when it ends.
        /// </summary>
        public bool RePartNumberByFatherAnimate { get; set; } = true;
        public bool PartReplaceProductAnimation { get; set; } = true;
        /// <summary>
        /// When true, part replacement writes each new file into UserFolder_ConvertToPart; when
        /// false, into the folder of the replaced product's document.
        /// </summary>
        public bool IsSaveInUserFolder { get; set; } = true;
        public bool IsUpdateSymBtnAnimate { get; set; } = true;
        /// <summary>
        /// Passed to the RePartNumberByFather helper and then set from the code it returns: "0"
        /// makes it true, "1" false, and any other value leaves it unchanged.
        /// </summary>
        public bool IsRePartNumberByFather { get; set; } = true;
  
        /// <summary>
        /// Combined with the new part number to form the save path while IsSaveInUserFolder is
        /// true.
        /// </summary>
        [NotEmptyRule("{}{}请输入另存文件路径{}")]
        public string UserFolder_ConvertToPart { get; set; }
        /// <summary>
        /// Passed unparsed as text, with SuffixOfTargetPart, to the shared RePartNumberByFather
        /// helper.
        /// </summary>
        [NotEmptyRule("{}{}请输入截取字符{}")]
        [NumberRule("{}{}请输入正整数")]
        public string NumberOfCharToRemoveOfFatherPartNumber { get; set; }
        [NotEmptyRule("{}{}请输入后缀{}")]
        public string SuffixOfTargetPart { get; set; }

        /// <summary>
        /// Replaces each selected leaf with a fresh product holding the leaf's children, then swaps
        /// the leaf's document for the new one's.
        /// </summary>
        private void PartReplaceProduct()
        {
            // The flag stays false until the work ends. The early return below, a rethrown COM
            // error and the end of the method set it back to true.
            PartReplaceProductAnimation = false;
            string targetFilePath = "";
            if (IsSaveInUserFolder)//是否另存文件
            {
                // A null result aborts. Otherwise the value only passes this check, since each
                // leaf computes its own path inside the loop.
                targetFilePath = IsSaveInUserFolder_True();
                if (targetFilePath == null)
                {
                    PartReplaceProductAnimation = true;
                    return;
                }
            }

            Logger.InfoLineTimeStampToLogFile("———— 零件替换成部件 ————");

            // The first leaf is taken as the unit reference; with nothing selected, the button is
            // re-enabled and nothing is replaced.
            if (LeafProducts.Count == 0) { PartReplaceProductAnimation = true; return; }
            // rootProduct_visais below is the inverse of this leaf's length conversion factor, so
            // a factor of 2 gives 0.5.
            Product rootProduct = LeafProducts[0];
            //根节点单位
            double rootProduct_visais = 1 / rootProduct.get_ApplicationUnitsConversionFactor("unit.length");
            foreach (var leafProduct in LeafProducts)
            {
                Logger.InfoLineTimeStampToLogFile("——子树——");
                // Set before the new product is made. The try block below reads back the product
                // to replace and this view model from this object.
                FC.ConvertNextLeaf = new ConvertLeaf(leafProduct, this);

                // One new product per leaf. It receives the leaf's children below and its document
                // later replaces the leaf's.
                Product newProduct = DocContainer.Products.AddNewProduct();//创建新部件
                //子树 结构树下一层
                List<object> children = leafProduct._Children();

                //父节点单位缩放比
                double fatherProduct_visais = 1 / ((object)leafProduct.Parent)._ApplicationUnitsConversionFactor("unit.length");//获得父部件单位
                // Product of both inverses. For example, root factor 2 and parent factor 2 give
                // 0.5 × 0.5 = 0.25, which is logged as 0.25.
                double fatherAndRootProduct = rootProduct_visais * fatherProduct_visais;

                Logger.InfoLineTimeStampToLogFile("  模型树结构信息：  ");
                // This first pass over the children only logs them; the second pass copies them.
                foreach (var child in children)
                {
                    if (child is Product product)
                    {
                        Logger.InfoLineTimeStampToLogFile($"{((Product)product).PartNumber}（A节点）");
                    }
                    else if (child is Reference reference)
                    {
                        Logger.InfoLineTimeStampToLogFile($"{((Reference)reference).PartNumber}（A节点）");
                    }
                }

                Logger.InfoLineTimeStampToLogFile($"  部件编号：{leafProduct.PartNumber}");
                Logger.InfoLineTimeStampToLogFile($"  单位信息：父部件相对于根节点缩放{Math.Round(fatherAndRootProduct, 2)}倍");
                foreach (var child in children)
                {
                    //根节点批量顺替
                    if (child is Product product)
                    {
                        // A sub-product child becomes a new instance of its reference product
                        // under the same part number. Its placement is then recomputed against the
                        // new product with the two scale values.
                        newProduct.Products.AddProductInstance(((Product)product).ReferenceProduct, ((Product)product).PartNumber);

                        product.ChangeCoordToParent(newProduct, fatherProduct_visais, fatherAndRootProduct);
                        Logger.InfoLineTimeStampToLogFile($"    {((Product)product).PartNumber}（B节点,部件）");
                    }
                    else if (child is Reference reference)
                    {
                        // A part reference child is added through AddComponentsFromReferences with
                        // a one-item array.
                        newProduct.Products.AddComponentsFromReferences(new Reference[] { ((Reference)reference) }, null);

                        reference.ChangeCoordToParent(newProduct, fatherProduct_visais, fatherAndRootProduct);
                        Logger.InfoLineTimeStampToLogFile($"    {((Reference)reference).PartNumber}（B节点,零件）");
                    }
                }

                // Runs after every child has been copied and before the document swap.
                UserCatia.CommonProcess.HiddenFather(leafProduct);

                try
                {
                    // The product to replace comes from FC.ConvertNextLeaf, not from the loop
                    // variable. The path is in the user's folder when saving there, else in the old
                    // document's folder, named after the new part number with .CATProduct.
                    Product oldProduct = FC.ConvertNextLeaf.oldProduct;
                    targetFilePath = System.IO.Path.Combine(IsSaveInUserFolder ? UserFolder_ConvertToPart : System.IO.Directory.GetParent(oldProduct.ReferenceProduct.ParentDocument.FullName).FullName, $"{newProduct.PartNumber}.CATProduct");

                    Logger.InfoLineTimeStampToLogFile("  文件写入：");
                    Logger.InfoLineTimeStampToLogFile($"  文件另存为：{targetFilePath}");

                    // isAutoL's result goes through ToString and back through Convert.ToBoolean in
                    // ReplaceProductDocument, which recomputes the isAssembly value passed here. A
                    // leaf whose reference sits in a part document throws there, and the last
                    // catch logs it.
                    ReplaceProductDocument(isAutoL(oldProduct).ToString(), targetFilePath, false, oldProduct, newProduct.ReferenceProduct.ParentDocument, DocContainer);
                    ((OthreRePartNumberViewModel)FC.ConvertNextLeaf.mvm).ShowInformation($"{oldProduct.PartNumber}成功替换成{newProduct.PartNumber}！");
                }
                catch (AlreadyExistsException ex)
                {
                    Logger.ErrorLine(ex.Message);
                }
                catch(ReferenceLostException ex)
                {
                    Logger.ErrorLine(ex.Message);
                }
                catch (COMException ex)
                {
                    // Only COM errors with this message are logged and skipped. Any other COM
                    // error re-enables the button and is rethrown, which ends the whole loop.
                    // Every other exception only skips the current leaf.
                    if (ex.Message.Contains("没有此类接口"))
                    {
                        Logger.ErrorLine(ex.Message);
                    }
                    else
                    {
                        PartReplaceProductAnimation = true;
                        throw;
                    }
                }
                catch (Exception e)
                {
                    Logger.ErrorLine(e.GetDetailMessage());
                }
            }
            PartReplaceProductAnimation = true;
        }

        private void PrdConvertToPart()
        {
            PrdConvertToPartCommand_False();//禁止点击
            // With no selection the button is re-enabled at once.
            if (null == SelectedProducts) { PrdConvertToPartCommand_True(); return; }


            Logger.InfoLineTimeStampToLogFile($"选择:{SelectedProducts.Length}个装配件");

            int index = 0;
            // Walks the selection from last to first while index counts up from 1 for the log. The
            // last selected product is therefore logged as number 1.
            for (int i = SelectedProducts.Length - 1; i >= 0; i--)
            {
                index++;
                try
                {
                    Product oldProduct = SelectedProducts[i];
                    var newProduct = DocContainer.Products.AddNewProduct();
                    newProduct.PartNumber = oldProduct.PartNumber;
                    newProduct.ReferenceProduct.Update();

                    var child = oldProduct._Children();
                    // Part references are added in one call, then each sub-product as an instance
                    // under its own part number.
                    newProduct.Products.AddComponentsFromReferences(child.OfType<Reference>().ToArray(), null);
                    foreach (var product in child.OfType<Product>()) newProduct.Products.AddProductInstance(product.ReferenceProduct, product.PartNumber);

                    // Saved in the old product's document folder, named after the part number
                    // copied at the start, with a .CATPart extension.
                    var targetPath = System.IO.Path.Combine(oldProduct.ReferenceProduct.ParentDocument.FilePath, $"{newProduct.PartNumber}.CATPart");
                    // Saving happens before the old instance is removed from its parent and its
                    // document closed. An exception up to and including SaveAs leaves the old
                    // product in place, and the loop moves on.
                    newProduct.ReferenceProduct.SaveAs(targetPath);
                    Logger.InfoLineTimeStampToLogFile($"第{index}个装配件转换成功：{System.IO.Path.GetFileName(targetPath)}");

                    ((Products)oldProduct.Parent).Remove(oldProduct.Name);
                    oldProduct.ReferenceProduct.ParentDocument.Close();

                }
                catch (ReferenceLostException ex)
                {
                    Logger.ErrorLine(ex.Message);
                    continue;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLine(ex.Message);
                    continue;
                }
            }


            PrdConvertToPartCommand_True();
        }

        private void RePartNumberByFather()
        {
            RePartNumberByFatherAnimate = false;

            // The helper gets the character count and suffix as entered, plus the current flag,
            // and returns a code string.
            var ComboBoxValue = UserCatia.SelectionControl.RePartNumberByFather(NumberOfCharToRemoveOfFatherPartNumber, SuffixOfTargetPart, IsRePartNumberByFather);

            if (ComboBoxValue == "0")
            {
                IsRePartNumberByFather = true;
            }
            if (ComboBoxValue == "1")
            {
                IsRePartNumberByFather = false;
            }

            RePartNumberByFatherAnimate = true;
        }

        private void UpdateSymmetry()
        {
            IsUpdateSymBtnAnimate = false;

            // No try block surrounds this call, so the flag is reset here only when the call
            // returns normally.
            UserCatia.PartControl.UpdateSymmetry();

            IsUpdateSymBtnAnimate = true;
        }

        #region 方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateUserFolder()
        {
            // Both values are the folder that holds the active document's file, so either branch
            // stores that same folder.
            var directoryName = System.IO.Path.GetDirectoryName(GetActiveDocument().FullName);
            var parentFolder = System.IO.Directory.GetParent(GetActiveDocument().FullName).FullName;

            if (IsSaveInUserFolder)
            {
                UserFolder_ConvertToPart = directoryName;
            }
            else
            {
                UserFolder_ConvertToPart = parentFolder;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearUserFolder()
        {
            UserFolder_ConvertToPart = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetFileContainer()
        {
            // The current container is disposed before a new one is resolved from the DI container
            // and stored in FC.
            if (null != FC)
            {
                FC.Dispose();
            }
            FC = Container.Resolve<FileEntityContainer>();
            
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckSelectedSameSource()
        {
            // Shows the message once for each selected product whose document is not the active
            // one. It returns nothing and changes no selection.
            if (null == SelectedProducts) return;
            foreach (var sltPrd in SelectedProducts)
            {
                if (sltPrd.ParentDocument != DocContainer.ActiveDocument)
                {
                    ShowInformation("请选择同源文件！");
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Document GetActiveDocument()
        {
            return DocContainer.ActiveDocument;
        }
        /// <summary>
        /// Until this runs, all four command properties are null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FinalAction()
        {
            PartReplaceProductCommand = new DelegateCommand(() => ExcuteAction(PartReplaceProduct));
            PrdConvertToPartCommand = new DelegateCommand(() => ExcuteAction(PrdConvertToPart));
            RePartNumberByFatherCommand = new DelegateCommand(() => ExcuteAction(RePartNumberByFather));
            UpdateSymmetryCommand = new DelegateCommand(() => ExcuteAction(UpdateSymmetry));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureUserFolderExists()
        {
            // CreateDirectory also builds any missing parent folders; a null
            // UserFolder_ConvertToPart makes it throw.
            if (!System.IO.Directory.Exists(UserFolder_ConvertToPart))
            {
                System.IO.Directory.CreateDirectory(UserFolder_ConvertToPart);
            }
        }
        /// <summary>
        /// Compares the old product's document by reference against each item of the 1-based
        /// Documents collection. It returns false on a match and true when none matches. It also
        /// returns false when the collection is empty, because the loop then never runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isAutoL(Product oldProduct)
        {
            bool isAuto = false;
            for (int i = 1; i <= DocContainer.Documents.Count; i++)
            {
                if (DocContainer.Documents.Item(i) == oldProduct.ReferenceProduct.ParentDocument)
                {
                    isAuto = false;
                    break;
                }
                else
                    isAuto = true;
            }
            return isAuto;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReplaceProductDocument(string isAutoSaveText, string targetFileName, bool isAssembly, ProductStructureTypeLib.Product oldProduct, INFITF.Document newDocument, INFITF.Application application)
        {
            // Parses the "True" or "False" text produced by isAutoL's ToString.
            bool isAutoSave = Convert.ToBoolean(isAutoSaveText);

            // The isAssembly argument is ignored and recomputed: any parent other than a
            // PartDocument counts as an assembly.
            isAssembly = oldProduct.ReferenceProduct.Parent is not PartDocument;
            if (isAssembly)
            {
                CatAssembly catAssembly = new();

                // A document not found among the application's documents goes through
                // GetAssemblyDocAndReplace, which also receives the application. A found one goes
                // through ReplaceAssemblyDoc.
                if (isAutoSave)
                {
                    catAssembly.GetAssemblyDocAndReplace(oldProduct, targetFileName, newDocument, application);
                }
                else
                {
                    catAssembly.ReplaceAssemblyDoc(oldProduct, targetFileName, newDocument);
                }
                
            }
            else
            {
                // FullName is read by late-bound reflection on the parent object. The exception
                // names the file, and PartReplaceProduct's general catch logs it and continues
                // with the next leaf.
                string parentFilePath = oldProduct.ReferenceProduct.Parent.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, oldProduct.ReferenceProduct.Parent, null).ToString();
                throw new Exception($"此部件{System.IO.Path.GetFileName(parentFilePath)}父级目录为CATPart，请移除！");
            }
        }

        #endregion
    }
}
