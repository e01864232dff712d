/*
 * Runs hole checks on the active CATIA document and shows progress. CheckHoleAction checks the
 * check type and asks the user to pick a document. It then passes RunHoleCheck a function that
 * collects HoleInfo records from the root product. RunHoleCheck resets the BoltInsertViewModel it
 * works on, points it at the active document, and sends the holes, with the root reference
 * product's parent document, to BeginCalculateHoleType. Other helpers colour geometric sets, draw
 * marker lines between two points, copy progress events into the progress bar, and reopen bolt
 * model files to stamp their part numbers.
 */
using CatiaInterop.Shared.Helpers;
using MECMOD;
using Microsoft.Extensions.DependencyInjection;
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Xaml.EventAggregator;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Services;
using CatiaInterop.Shared.Helpers;
using HybridShapeTypeLib;
using Prism.Commands;
using Prism.Events;
using CatiaAider.Modules.BoltInsertModule.Service;
using System.Drawing;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels
{
    public partial class HoleCheckViewModel : MyBindableBase
    {
        #region 数据

        public DelegateCommand<string> CheckHoleCommand { get; set; }

        public SubscriptionToken Subscription { get; set; }


        /// <summary>
        /// UpateProgress writes PartNo and PartId into this, so it must be assigned before any
        /// progress update arrives.
        /// </summary>
        BoltInsertSettingViewModel settings = default!;

        public BoltInsertSettingViewModel Settings
        {
            get { return settings; }
            set { SetProperty(ref settings, value); }
        }






        /// <summary>
        /// 检查孔的动画按钮是使用哪三维模型
        /// 是两个动画按钮，第一个是代表有参三维模型
        /// 而第二个按钮则代表没有参三维模型
        /// </summary>
        bool isCheckHoleWithoutParameterModelBtnAnimate = true;

        public bool IsCheckHoleWithoutParameterModelBtnAnimate
        {
            get { return isCheckHoleWithoutParameterModelBtnAnimate; }
            set { SetProperty(ref isCheckHoleWithoutParameterModelBtnAnimate, value); }
        }

        bool isCheckHoleWithParameterModelBtnAnimate = true;

        public bool IsCheckHoleWithParameterModelBtnAnimate
        {
            get { return isCheckHoleWithParameterModelBtnAnimate; }
            set { SetProperty(ref isCheckHoleWithParameterModelBtnAnimate, value); }
        }

        /// <summary>
        /// 在搜寻面时是否忽略隐藏的情况,如果
        /// 忽略隐藏的话，那么就不会搜索隐藏图元的面
        /// </summary>
        bool isIgnoreHiddenOnFaceSearch = true;

        public bool IsIgnoreHiddenOnFaceSearch
        {
            get { return isIgnoreHiddenOnFaceSearch; }
            set { SetProperty(ref isIgnoreHiddenOnFaceSearch, value); }
        }




        /// <summary>
        /// 孔位与螺纹孔孔位之间的最小距离
        /// </summary>
        double miniDistanceOfHoleAndThreadHole;

        public double MiniDistanceOfHoleAndThreadHole
        {
            get { return miniDistanceOfHoleAndThreadHole; }
            set { SetProperty(ref miniDistanceOfHoleAndThreadHole, value); }
        }









        /// <summary>
        /// 子进度条的标题
        /// </summary>
        string subProgressBarTitle = default!;

        public string SubProgressBarTitle
        {
            get { return subProgressBarTitle; }
            set { SetProperty(ref subProgressBarTitle, value); }
        }

        /// <summary>
        /// This default of 100 lasts only until a progress update replaces it with the event's
        /// total count.
        /// </summary>
        int subProgressBarMax = 100;

        public int SubProgressBarMax
        {
            get { return subProgressBarMax; }
            set { SetProperty(ref subProgressBarMax, value); }
        }


        int subProgressBarValue = 0;

        public int SubProgressBarValue
        {
            get { return subProgressBarValue; }
            set { SetProperty(ref subProgressBarValue, value); }
        }

        #endregion

        #region 初始化



        /// <summary>
        /// UpdateProperty runs even for an unsupported type. "All" and "WithParameterModel" both go
        /// through RunHoleCheck but use different collectors: "All" uses
        /// BoltInsertFuncHelper.CheckHoleWithParameterModel, and "WithParameterModel" uses
        /// HoleInfo.GetCheckHoleInfosWithParameterModel.
        /// </summary>
        public void CheckHoleAction(string obj)
        {
            UpdateProperty();

            // Because of short-circuiting, the type is checked before the pick, so an unsupported
            // string never prompts the user.
            if (!IsCheckHoleTypeSupported(obj) || !SelectProductSafeInDocument(out string productFullName))
            {
                return;
            }

            switch (obj)
            {
                case "All":
                    CheckHoleWithParameterModel(productFullName);
                    break;
                case "WithoutParameterModel":
                    RunHoleCheck(BoltInsertFuncHelper.CheckHoleWithoutParameterModel);
                    break;
                case "WithParameterModel":
                    RunHoleCheck(GetHoleInfosWithParameterModel);
                    break;
                default: break;
            }
        }

        bool IsCheckHoleTypeSupported(string checkHoleType)
        {
            switch (checkHoleType)
            {
                case "All":
                case "WithoutParameterModel":
                case "WithParameterModel":
                    return true;
                default:
                    return false;
            }
        }

        bool SelectProductSafeInDocument(out string productFullName)
        {
            var selections = CatiaHelper.ActiveDocument.Selection;

            selections.Clear();

            PickType po = PickType.Document;

            string selectItem = CatiaHelper.Worker!.ReturnName(ref po)!;


            productFullName = selectItem!;

            // Only a null name fails the pick; any other returned name goes ahead.
            return productFullName is not null;
        }

        #endregion

        #region 逻辑

        /// <summary>
        /// The function gets the root product and the shared view model, and returns the holes it
        /// found. Any Func with this signature can be used, which is how the three check types
        /// share one path.
        /// </summary>
        void RunHoleCheck(Func<Product, BoltInsertViewModel, List<HoleInfo>> func)
        {
            var v = R! as BoltInsertViewModel;


            v!.ResetSource();//直接重置公用的数据源，因为后面的功能永远只需要处理一个

            // The view model is reset before Document is assigned, so the function starts from an
            // empty source tied to the current document.
            Product rootProduct = CatiaHelper.ActiveDocument!.Product!;

            v!.Document = CatiaHelper.ActiveDocument;



            var list1 = func.Invoke(rootProduct, v);

            BoltInsertFuncHelper.BeginCalculateHoleType(list1, CatiaHelper.ActiveDocument!.Product!.ReferenceProduct.Parent);
        }

        /// <summary>
        /// Every bolt gets the same Parent, the active root's reference product. Its model part is
        /// that product's first child, since CATIA collections start at 1, and its document is that
        /// child's parent. Progress is sent with a zero-based index; for three bolts the events
        /// carry 0, 1 and 2 out of 3.
        /// </summary>
        static void UpdateBoltModelReferences(List<BoltInfo> list1, List<HoleInfo> list2, BoltOrShimProgressUpdateEvent eventAggrator)
        {
            for (int i = 0; i < list1.Count; i++)
            {
                list1[i].Parent = CatiaHelper.ActiveDocument!.Product!.ReferenceProduct;
                list1[i].RefBoltModelPart = list1[i].Parent.Products.Item(1);//螺钉有参模型
                list1[i].ModelDocument = list1[i].RefBoltModelPart.ReferenceProduct.Parent;

                eventAggrator.Publish(new BoltOrShimProgressUpdateEventArgs(list1[i].ConfigTableValue.InsertPartInfo.AlternateModelPartNumber, i, list1.Count));
            }
        }

        /// <summary>
        /// Colour is set through the selection's VisProperties. Clearing the selection first makes
        /// only hybridBody take the colour, and clearing it afterwards leaves nothing selected.
        /// </summary>
        static void SetHybridBodyColor(HybridBody hybridBody, INFITF.Selection selection, Color color)
        {
            selection.Clear();

            selection.Add(hybridBody);

            selection.VisProperties.SetRealColor(color.R, color.G, color.B, 1);

            selection.Clear();
        }

        /// <summary>
        /// Two coordinate points are appended to the body, and the line is built from references to
        /// them, named, and updated. The line is left in the selection, so lines from repeated
        /// calls build up there until the selection is cleared.
        /// </summary>
        static void CreateMarkLine(Part part, HybridBody hybridBody, INFITF.Selection selection, HybridShapeFactory factory, Vector3 startPoint, Vector3 endPoint, string name)
        {
            var start = factory.AddNewPointCoord(startPoint.X, startPoint.Y, startPoint.Z);
            var end = factory.AddNewPointCoord(endPoint.X, endPoint.Y, endPoint.Z);

            hybridBody.AppendHybridShape(start);
            hybridBody.AppendHybridShape(end);

            var line = factory.AddNewLinePtPt(part.CreateReferenceFromObject(start), part.CreateReferenceFromObject(end));

            line.Name = name;

            hybridBody.AppendHybridShape(line);

            part.UpdateObject(line);

            selection.Add(line);
        }

        #endregion

        #region 其他

        /// <summary>
        /// PartNo and PartId both receive the same UpdateInfo text. The bar shows the current
        /// number against the event's total.
        /// </summary>
        public void UpateProgress(BoltOrShimProgressUpdateEventArgs obj)
        {
            Settings.PartNo = obj.UpdateInfo;
            Settings.PartId = obj.UpdateInfo;

            SubProgressBarMax = obj.TotoalNumer;
            SubProgressBarValue = obj.CurrentNumber;
        }

        /// <summary>
        /// When an item has no BoltIMLocation, its path is built from the save path, the bolt model
        /// folder and the key. For example, key K1, model Hex and thread type "M" give &lt;save
        /// path&gt;\Hex//K1.CATProduct, and any other thread type gives K1.CATPart.
        /// </summary>
        public void ReadBoltInformation()
        {
            var list = BoltInsertFuncHelper.CalculateBoltExplictBoltModelList();

            list.ForEach(item =>
            {
                string? source = item.Value.BoltIMLocation;

                if (source is null)
                {
                    source = BoltInsertFuncHelper.ThreadBoltXMLSavePath;

                    source = source + @"\" + item.Value.BoltModel;

                    if (item.Value.ThreadType == "M")
                    {
                        source = source + "//" + $"{item.Key}.CATProduct";
                    }
                    else
                    {
                        source = source + "//" + $"{item.Key}.CATPart";
                    }
                }


                if (!File.Exists(source))
                {
                    MessageBoxApiHelper.PointerShowText($"不存在的螺钉文件：{item.Key}");
                    // This return only leaves the lambda, so ForEach goes on to the next bolt
                    // after the message.
                    return;
                }

                var bPart = CatiaHelper.Documents!.Open(source!);

                item.Value.Document = bPart;

                // The part number is set to the dictionary key, and the product updated and saved
                // before the document is closed.
                bPart.Product.PartNumber = item.Key;

                bPart.Product.Update();
                bPart.Save();


                bPart.Close();
            });
        }

        #endregion

        public override void FinalAction()
        {

        }

        private void ConvertSpecialHoles()
        {
           
        }

        void CheckHoleWithParameterModel(string v)
        {
            RunHoleCheck(BoltInsertFuncHelper.CheckHoleWithParameterModel);
        }

        /// <summary>
        /// Wraps the static HoleInfo method so that it fits the Func signature RunHoleCheck
        /// expects.
        /// </summary>
        List<HoleInfo> GetHoleInfosWithParameterModel(Product product, BoltInsertViewModel viewModel)
        {
            return HoleInfo.GetCheckHoleInfosWithParameterModel(product, viewModel);
        }
    }
}
