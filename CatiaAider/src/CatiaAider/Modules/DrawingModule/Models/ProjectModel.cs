/*
 * Builds the per-product projection settings that the drawing module exports. Each ProjectModel
 * carries a CATIA product, its horizontal and vertical drawing directions, its isometric up and
 * right directions, a quantity string and a dictionary of user properties. The two static
 * GetProjectModels methods turn a selection into one list of models. They resolve the default H/V
 * axes from the view model, ask GetHVDirection once for the isometric pair through a Prism event,
 * and append the list as one page to vm.ExportProjectPageModels. Clone and AddUserProperties copy
 * or merge property entries with Dictionary.Add, so keys must not repeat.
 */
using CatiaAider.Modules.DrawingModule.Extensions;
using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaAider.Modules.ProductStructureModule.Events;
using CatiaInterop.Base;
using INFITF;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Prism.Regions;
using ProductStructureTypeLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Xaml.Models;
using static System.Net.Mime.MediaTypeNames;

namespace CatiaAider.Modules.DrawingModule.Models
{
    public class ProjectModel
    {

        /// <summary>
        /// Stores the arguments as given. The isometric directions, page index, computed quantities
        /// and image keep their defaults (zero vectors, 0, null) until something sets them. The
        /// quantity stays a string, and nothing in this class parses it into ComputedLeftQuantity
        /// or ComputedRightQuantity.
        /// </summary>
        public ProjectModel(ProductStructureTypeLib.Product product, Vector3 hDir, Vector3 vDir,
            string quanity, bool isUserSelectDirection = false)
        {
            this.Product = product;
            this.HDirection = hDir;
            this.VDirection = vDir;
            this.Quantity = quanity;
            this.IsUserSelectDirection = isUserSelectDirection;
        }

        /// <summary>
        /// Makes a new model that shares the same Product object and copies the directions,
        /// quantity, flag and both computed quantities. HasComputedQuantity, the isometric
        /// directions, PageIndex and DrawingDirectionImage are not copied and keep their defaults.
        /// User properties go into the new model's own dictionary, so adding or removing entries on
        /// one model does not affect the other.
        /// </summary>
        public object Clone()
        {
            var project = new ProjectModel(this.product,this.HDirection, this.VDirection, this.Quantity, this.IsUserSelectDirection);
            project.ComputedLeftQuantity = this.ComputedLeftQuantity;
            project.ComputedRightQuantity = this.ComputedRightQuantity;
            foreach (var item in this.userProperties)
            {
				// The copy's dictionary starts empty and the source keys are unique, so Add cannot
				// meet a duplicate here.
				project.userProperties.Add(item.Key,item.Value);
            }
            return project;
        }

        // 方向
        public bool IsUserSelectDirection { get => isUserSelectDirection; set => isUserSelectDirection = value; }
        public Product Product { get => product; set => product = value; }
        public Vector3 HDirection { get => hDirection; set => hDirection = value; }
        public Vector3 VDirection { get => vDirection; set => vDirection = value; }
        public Vector3 IsometricUpDir { get => isometricUpDir; set => isometricUpDir = value; }
        public Vector3 IsometricRightDir { get => isometricRightDir; set => isometricRightDir = value; }
        public int PageIndex { get => pageIndex; set => pageIndex = value; }

        // 数量
        public string Quantity { get => quantity; set => quantity = value; }
        public bool HasComputedQuantity { get => hasComputedQuantity; set => hasComputedQuantity = value; }
        public int ComputedLeftQuantity { get => computedLeftQuantity; set => computedLeftQuantity = value; }
        public int ComputedRightQuantity { get => computedRightQuantity; set => computedRightQuantity = value; }

        // 用户属性
        public Dictionary<string, string> UserProperties { get => userProperties; set => userProperties = value; }

        // 图纸方向
        public BitmapImage DrawingDirectionImage { get => drawingDirectionImage; set => drawingDirectionImage = value; }

        /// <summary>
        /// Adds each pair with Dictionary.Add. A key already present, or one repeated within
        /// properties, throws an ArgumentException and stops the loop, with the earlier pairs
        /// already added.
        /// </summary>
        public void AddUserProperties(IEnumerable<PropertyKeyValue> properties)
        {
            foreach (var item in properties)
            {
                userProperties.Add( item.Key, item.Value);
            }
        }

        /// <summary>
        /// 初始化editcontrol
        /// </summary>
        private void InitEditControl()
        {

        }

        private bool isUserSelectDirection;
		private Product product;
        private Vector3 hDirection;
        private Vector3 vDirection;
        private Vector3 isometricUpDir;
        private Vector3 isometricRightDir;
        private string quantity;
        private bool hasComputedQuantity;
        /// <summary>
        /// These are set only from outside or by Clone; no code in this class computes them.
        /// </summary>
        private int computedLeftQuantity;
        private int computedRightQuantity;

        /// <summary>
        /// Starts as an empty dictionary so that Clone, AddUserProperties and the builders can add
        /// to it at once. The UserProperties setter can swap in another instance.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> userProperties = new Dictionary<string, string>();
        private BitmapImage drawingDirectionImage;
        private int pageIndex;

        private void ApplyEditValue(string k, string nv)
        {
            if (userProperties == null)
            {
                return;
            }

            if (k == "Quantity")
            {
                Debug.WriteLine("");

                Quantity = (nv);
            }
        }


        // 获取当前产品的model
        public static void GetProjectModelsForEachProduct(List<ProductInfoDrawingDTO> selectedProductInfos,
            ProductStructureTypeLib.Product rootProduct, IEventAggregator eventAggregator, DrawingViewModel vm)
        {
            // Clears the CATIA selection before any model is built; this happens even when
            // rootProduct is null.
            SelectElementFromCatiaModel.ClearSelection();
            // With no root product nothing is built and no page is added to
            // vm.ExportProjectPageModels.
            if (rootProduct != null)
            {
                // Maps vm.DefaultHCheck to an axis in the XY plane: "X", "Y" and the two
                // negative-axis strings give +X, +Y, -X and -Y. Any other value leaves the zero
                // vector, which the steps below treat as unset.
                var nV2 = Vector3.Zero;
                if (vm.DefaultHCheck == "X")
                {
                    nV2 = Vector3.UnitX;
                }
                else if (vm.DefaultHCheck == "Y")
                {
                    nV2 = Vector3.UnitY;
                }
                else if (vm.DefaultHCheck == "X轴负方向")
                {
                    nV2 = -Vector3.UnitX;
                }
                else if (vm.DefaultHCheck == "Y轴负方向")
                {
                    nV2 = -Vector3.UnitY;
                }

                // Same mapping for the vertical direction from vm.DefaultVCheck.
                var nV3 = Vector3.Zero;
                if (vm.DefaultVCheck == "X")
                {
                    nV3 = Vector3.UnitX;
                }
                else if (vm.DefaultVCheck == "Y")
                {
                    nV3 = Vector3.UnitY;
                }
                else if (vm.DefaultVCheck == "X轴负方向")
                {
                    nV3 = -Vector3.UnitX;
                }
                else if (vm.DefaultVCheck == "Y轴负方向")
                {
                    nV3 = -Vector3.UnitY;
                }

                // An unset horizontal axis is derived by turning the vertical one 90 degrees
                // clockwise about Z, so that H × V = +Z. For example, V = +Y gives H = +X, and V =
                // +X gives H = -Y. If both are unset both stay zero, and when both are set they
                // are kept as chosen, even if they are parallel.
                if (nV2 == Vector3.Zero)
                {
                    if (nV3 == Vector3.UnitX)
                    {
                        nV2 = -Vector3.UnitY;
                    }
                    else if (nV3 == Vector3.UnitY)
                    {
                        nV2 = Vector3.UnitX;
                    }
                    else if (nV3 == -Vector3.UnitX)
                    {
                        nV2 = Vector3.UnitY;
                    }
                    else if (nV3 == -Vector3.UnitY)
                    {
                        nV2 = -Vector3.UnitX;
                    }
                }
                // An unset vertical axis is the horizontal one turned 90 degrees counterclockwise,
                // for example H = +X gives V = +Y and H = -Y gives V = +X. This is the inverse of
                // the step above, so either fill-in yields the same right-handed pair.
                if (nV3 == Vector3.Zero)
                {
                    if (nV2 == Vector3.UnitX)
                    {
                        nV3 = Vector3.UnitY;
                    }
                    else if (nV2 == Vector3.UnitY)
                    {
                        nV3 = -Vector3.UnitX;
                    }
                    else if (nV2 == -Vector3.UnitX)
                    {
                        nV3 = -Vector3.UnitY;
                    }
                    else if (nV2 == -Vector3.UnitY)
                    {
                        nV3 = Vector3.UnitX;
                    }
                }
                // The isometric pair is fetched once per call and shared by every model in the
                // page. Index 0 is the up direction and index 1 the right direction; both are zero
                // when the camera direction matches no case.
                var productProjectModeles = ProjectModel.GetHVDirection(eventAggregator);
                var IsoUpDirection = productProjectModeles[0];
                var IsoRightDirection = productProjectModeles[1];

                // One list per call; it becomes one page even when the selection is empty or every
                // entry is skipped.
                var myProjectModels = new List<ProjectModel>();
                foreach (var item in selectedProductInfos)
                {
                    // Products whose name starts with "v" or "V" get no model.
                    if (item.Product.Name.ToLower().StartsWith("v"))
                    {
                        continue;
                    }
                    // All models in the page share the resolved nV2 and nV3 and the view model's
                    // direction flag. The quantity string goes both into Quantity and into the
                    // properties below.
                    var result = new ProjectModel(item.Product, nV2, nV3, item.Quantity, vm.IsUserSelectDirection);
                    // A property whose key is already there, such as one named "Quantity", or a
                    // repeated one, keeps the first value.
                    result.UserProperties.Add("Quantity", item.Quantity);
                    result.UserProperties.Add("Quantity 实例附加", item.Quantity);
                    // The name entry uses the product's own Name here, while
                    // GetProjectModelsForAllProduct uses item.ProductName.
                    result.UserProperties.Add("名称(实例附加)", item.Product.Name);

                    foreach (PropertyKeyValue info in item.PropertyKeyValues)
                    {
                        // Each DTO property is stored under its key plus the " 实例附加" suffix, and a
                        // null value becomes "" through string concatenation.
                        result.UserProperties.TryAdd(info.Key + " 实例附加", info.Value + "");
                    }
                    result.IsometricUpDir = IsoUpDirection;
                    result.IsometricRightDir = IsoRightDirection;
                    myProjectModels.Add(result);
                }

                // Appends this page's list of models to the view model.
                vm.ExportProjectPageModels.Add(myProjectModels);
            }
        }



        // 获取应该的vh方向
        public static Vector3[] GetHVDirection(IEventAggregator eventAggregator)
        {
            // Starts as the zero pair, which is returned unchanged when no branch below matches.
            var result = new Vector3[2] { Vector3.Zero, Vector3.Zero };
            var eventArg = new GetIsometricCameraReasonableDataEventArgs();
            // The direction is read right after Publish, so this relies on a subscriber filling
            // SaveDirection during the publish call. Without a subscriber that sets it, the result
            // depends on the args' initial value.
            eventAggregator.GetEvent<GetIsometricCameraReasonableData>().Publish(eventArg);


            // dir 是 z + -y 方向
            var dir = eventArg.SaveDirection;
            // Rounds each component to two decimals, e.g. (0.123, -0.004, 1.992) becomes (0.12, 0,
            // 1.99). It is not normalized: the dominant axis must exceed 0.9 and the second one 0.5,
            // as in the sum of two unit axes (z + -y). A zero direction gives the zero pair.
            var copyDir = new Vector3(MathF.Round(dir.X, 2), MathF.Round(dir.Y, 2), MathF.Round(dir.Z, 2));
            // UnitZ。方向下 Z
            var z = copyDir.Z;
            // Axes are tested in the order Z, Y, X, and within each branch the other two in a
            // fixed order, so a direction strong on several axes takes the first match. For
            // example, (0, -1, 1) from z + -y has |Z| = 1 > 0.9 and Y = -1 < -0.5, giving up = -Y
            // and right = +X.
            if (MathF.Abs(z) > 0.9)
            {
                if (copyDir.Y > 0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitY, Vector3.UnitX }.ToArray();
                }
                else if (copyDir.Y < -0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitY, Vector3.UnitX }.ToArray();
                }
                else if (copyDir.X > 0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitX, Vector3.UnitY }.ToArray();
                }
                else if (copyDir.X < -0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitX, Vector3.UnitY }.ToArray();
                }
            }
            else if (MathF.Abs(copyDir.Y) > 0.9)
            {
                // Y-dominant directions take ±Z or ±X as up and +X or +Z as right. For example,
                // (0, 1, 0.7) misses the Z branch since 0.7 ≤ 0.9, and gives up = -Z, right = +X.
                if (copyDir.Z > 0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitZ, Vector3.UnitX }.ToArray();
                }
                else if (copyDir.Z < -0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitZ, Vector3.UnitX }.ToArray();
                }
                else if (copyDir.X > 0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitX, Vector3.UnitZ }.ToArray();
                }
                else if (copyDir.X < -0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitX, Vector3.UnitZ }.ToArray();
                }
            }
            else if (MathF.Abs(copyDir.X) > 0.9)
            {
                // X-dominant directions take ±Z or ±Y as up and +Y or -Z as right. For example,
                // (1, -0.6, 0) gives up = -Y, right = -Z.
                if (copyDir.Z > 0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitZ, Vector3.UnitY }.ToArray();
                }
                else if (copyDir.Z < -0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitZ, Vector3.UnitY }.ToArray();
                }
                else if (copyDir.Y > 0.5)
                {
                    result = new List<Vector3>() { Vector3.UnitY, -Vector3.UnitZ }.ToArray();
                }
                else if (copyDir.Y < -0.5)
                {
                    result = new List<Vector3>() { -Vector3.UnitY, -Vector3.UnitZ }.ToArray();
                }
            }

            return result;
        }

        public static BitmapImage ReframeAndCapture(Vector3 sightDir, Vector3 upDir)
        {
            BitmapImage imageSource = null;

            try
            {
                SelectElementFromCatiaModel.Viewer.Viewpoint3D.GetProjectionType();
                // Switches the shared viewer to orthogonal projection before Reframe and Update,
                // so the view is refit and redrawn without perspective.
                SelectElementFromCatiaModel.Viewer.Viewpoint3D.SetProjectionType(CatVpProjectionMode.catVpProjectionModeOrthogonal);
                SelectElementFromCatiaModel.Viewer.Reframe();
                SelectElementFromCatiaModel.Viewer.Update();
            }
            catch (Exception ez)
            {
                // Any failure in these viewer calls is shown to the user in two message boxes
                // rather than thrown to the caller.
                string nfileMessage = ez.Message;
                MessageBox.Show(nfileMessage);
                MessageBox.Show("保存失败,未安装catia或catia未启动");
            }
            return imageSource;
        }

        // 获取所选产品所有实例的model
        public static void GetProjectModelsForAllProduct(List<ProductInfoDrawingDTO> selectedProductInfos,
               ProductStructureTypeLib.Product rootProduct, IEventAggregator eventAggregator, DrawingViewModel vm)
        {
            // Follows the same steps as GetProjectModelsForEachProduct, with the same axis
            // mapping, fill-in rules, "v" filter and isometric pair; only the name entry differs.
            SelectElementFromCatiaModel.ClearSelection();

            if (rootProduct != null)
            {
                var nV2 = Vector3.Zero;
                if (vm.DefaultHCheck == "X")
                {
                    nV2 = Vector3.UnitX;
                }
                else if (vm.DefaultHCheck == "Y")
                {
                    nV2 = Vector3.UnitY;
                }
                else if (vm.DefaultHCheck == "X轴负方向")
                {
                    nV2 = -Vector3.UnitX;
                }
                else if (vm.DefaultHCheck == "Y轴负方向")
                {
                    nV2 = -Vector3.UnitY;
                }

                var nV3 = Vector3.Zero;
                if (vm.DefaultVCheck == "X")
                {
                    nV3 = Vector3.UnitX;
                }
                else if (vm.DefaultVCheck == "Y")
                {
                    nV3 = Vector3.UnitY;
                }
                else if (vm.DefaultVCheck == "X轴负方向")
                {
                    nV3 = -Vector3.UnitX;
                }
                else if (vm.DefaultVCheck == "Y轴负方向")
                {
                    nV3 = -Vector3.UnitY;
                }

                if (nV2 == Vector3.Zero)
                {
                    if (nV3 == Vector3.UnitX)
                    {
                        nV2 = -Vector3.UnitY;
                    }
                    else if (nV3 == Vector3.UnitY)
                    {
                        nV2 = Vector3.UnitX;
                    }
                    else if (nV3 == -Vector3.UnitX)
                    {
                        nV2 = Vector3.UnitY;
                    }
                    else if (nV3 == -Vector3.UnitY)
                    {
                        nV2 = -Vector3.UnitX;
                    }
                }
                if (nV3 == Vector3.Zero)
                {
                    if (nV2 == Vector3.UnitX)
                    {
                        nV3 = Vector3.UnitY;
                    }
                    else if (nV2 == Vector3.UnitY)
                    {
                        nV3 = -Vector3.UnitX;
                    }
                    else if (nV2 == -Vector3.UnitX)
                    {
                        nV3 = -Vector3.UnitY;
                    }
                    else if (nV2 == -Vector3.UnitY)
                    {
                        nV3 = Vector3.UnitX;
                    }
                }

                var productProjectModeles = ProjectModel.GetHVDirection(eventAggregator);
                var IsoUpDirection = productProjectModeles[0];
                var IsoRightDirection = productProjectModeles[1];

                var myProjectModels = new List<ProjectModel>();
                foreach (var item in selectedProductInfos)
                {
                    if (item.Product.Name.ToLower().StartsWith("v"))
                    {
                        continue;
                    }
                    var result = new ProjectModel(item.Product, nV2, nV3, item.Quantity, vm.IsUserSelectDirection);
                    // These three keys are distinct and the dictionary is fresh, so these Add
                    // calls cannot collide.
                    result.UserProperties.Add("Quantity", item.Quantity);
                    result.UserProperties.Add("Quantity 实例附加", item.Quantity);
                    // Takes the name from item.ProductName rather than item.Product.Name.
                    result.UserProperties.Add("名称(实例附加)", item.ProductName);
                    foreach (PropertyKeyValue info in item.PropertyKeyValues)
                    {
                        result.UserProperties.TryAdd(info.Key + " 实例附加", info.Value + "");
                    }

                    result.IsometricUpDir = IsoUpDirection;
                    result.IsometricRightDir = IsoRightDirection;
                    myProjectModels.Add(result);
                }
                vm.ExportProjectPageModels.Add(myProjectModels);
            }
        }

        /// <summary>
        /// 通過比較兩個的邊線來獲取正確的剖視圖
        /// </summary>
        public static void GetCorrectDirection(CatiaInterop.Shared.Models.PartEdgeModel partEdgeModel1, CatiaInterop.Shared.Models.PartEdgeModel partEdgeModel2)
        {
            double nLength = partEdgeModel1.Length;
            Vector3 reTrigleV31 = Vector3.Zero;
            Vector3 reTrigleV32 = Vector3.Zero;

            if (Vector3.Dot(partEdgeModel1.EndPos - partEdgeModel1.StartPos,
                partEdgeModel2.EndPos - partEdgeModel2.StartPos) < 0)
            {
                reTrigleV32 -= Vector3.UnitZ;
            }
            if (nLength < 50)
            {
                reTrigleV31 -= Vector3.UnitZ;
            }
            if (nLength < 10)
            {
                reTrigleV31 -= Vector3.UnitZ;
            }

        }

    }
}
