/*
 * Holds part of the view model that assigns property templates to a CATIA product tree: its
 * commands, its view settings, its startup and shutdown routines, and the removal of selected tree
 * nodes. Several settings have no backing field and go to configService on every read and write
 * under a fixed key, so each value survives restarts, and each setter raises its own change
 * notification after saving. OnApplicationStartup restores saved states, the last template file,
 * the window size, the docking layout and the component order. FinalAction writes states, the
 * selected tree nodes as JSON and ColorInPartNumber back out.
 */
using CatiaAider.Domain.Dtos;
using CatiaAider.Modules.ToExcelModule.Services;
using CatiaAider.Shared;
using CatiaAider.UserControls.Controls;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Helpers;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Newtonsoft.Json;
using NPOI.HSSF.Record;
using Prism.Commands;
using ProductStructureTypeLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Xaml;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Models.Demo;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using IDataObject = System.Windows.IDataObject;
using MessageBox = System.Windows.MessageBox;
using Product = ProductStructureTypeLib.Product;
using NPOI.XSSF.UserModel;
using Microsoft.Extensions.DependencyInjection;
using System.Security.Cryptography;
using NPOI.Util;
using NPOI.SS.Formula.Functions;
using System.Threading.Channels;
using CatiaAider.Modules.ToExcelModule.Views;
using Microsoft.VisualBasic.Logging;
using Path = System.IO.Path;
using CatiaAider.Shared.XMLModel;

namespace CatiaAider.Modules.ToExcelModule.ViewModels
{
    public partial class AssignPropertyTemplateViewModel : MyBindableBase
    {
        public DelegateCommand ImportPropertyFromBomCommand { get; set; }
        public DelegateCommand IsolateOnePartCommand { get; set; }
        public DelegateCommand ClearPropertyOfProductCommand { get; set; }
        public DelegateCommand RemoveOnePropertyFromProductCommand { get; set; }
        public DelegateCommand AddOnePropertyToProductCommand { get; set; }
        public DelegateCommand OpenBomViewCommand { get; set; }
        public DelegateCommand<ProductInfoExcelDTO> TreeViewSelectedItemChangedCommand { get; set; }

        public DelegateCommand<string> GetTreeCommand { get; set; }

        public DelegateCommand UpdatePropertyTemplatesCommand { get; set; }

        public DelegateCommand SaveParametersToCATIACommand { get; set; }

        public DelegateCommand RemoveSelectedNodesCommand { get; set; }

        public DelegateCommand ClearTreeCommand { get; set; }

        public DelegateCommand<string> ApplyPropertyTemplateCommand { get; set; }

        public DelegateCommand<string> ApplyMaterialCommand { get; set; }

        /// <summary>
        /// 自动去除节点配置
        /// </summary>
        public string AutoRemoveNodesConfigInPropertyView
        {
            // Nothing is cached here: each get asks configService again, and each set saves first
            // and only then notifies, so bound controls reread the value that was just stored.
            get => this.configService.GetConfig("AutoRemoveNodesConfigInPropertyView");
            set
            {
                configService.SaveConfig(new SysConfig
                {
                    Key = "AutoRemoveNodesConfigInPropertyView",
                    Value = value
                });
                RaisePropertyChanged("AutoRemoveNodesConfigInPropertyView");
            }
        }


        /// <summary>
        /// 零件号过滤启用
        /// </summary>
        private bool _isPartNumberIncludeFilterEnabled
                    ;

        /// <summary>
        /// 零件号过滤启用
        /// </summary>
        public bool IsPartNumberIncludeFilterEnabled
        {
            // Unlike the settings around it, this flag lives only in the field, so it is not
            // persisted and starts as false in each new instance.
            get { return _isPartNumberIncludeFilterEnabled; }
            set { SetProperty(ref _isPartNumberIncludeFilterEnabled, value); }
        }

        /// <summary>
        /// 零件号过滤配置
        /// </summary>
        public string PartNumberIncludeFilterConfig
        {
            get => this.configService.GetConfig("PartNumberIncludeFilterConfig");
            set
            {
                configService.SaveConfig(new SysConfig
                {
                    Key = "PartNumberIncludeFilterConfig",
                    Value = value
                });
                RaisePropertyChanged("PartNumberIncludeFilterConfig");
            }
        }


        /// <summary>
        /// 被忽略的列名（定义于属性明细设计情况，过滤掉不想要的列）
        /// </summary>
        public string TheIgnoredColumnNamesAtImportPropsFromBom
        {
            get => this.configService.GetConfig("TheIgnoredColumnNamesAtImportPropsFromBom");
            set
            {
                configService.SaveConfig(new SysConfig
                {
                    Key = "TheIgnoredColumnNamesAtImportPropsFromBom",
                    Value = value
                });
                RaisePropertyChanged("TheIgnoredColumnNamesAtImportPropsFromBom");
            }
        }

        // 是否导出所有子模型
        public bool IsExportAllSubNodel
        {
            // The stored text is inverted: true is kept as "No" and false as "Yes". The getter
            // maps only "No" back to true, so setting true writes "No" and reads back as true,
            // while any other stored text reads as false.
            get { return this.configService.GetConfig("IsExportAllSubNodel") == "No"; }
            set
            {
                configService.SaveConfig(new SysConfig
                {
                    Key = "IsExportAllSubNodel",
                    Value = value == false ? "Yes" : "No"
                });
                RaisePropertyChanged("IsExportAllSubNodel");
            }
        }

        /// <summary>
        /// 导出至某级子节点
        /// </summary>
        public int ExportSubLayerIndex
        {
            get
            {
                // A value that fails to parse, such as "abc", leaves index at 0, so the level
                // falls back to 0 instead of throwing; a stored "3" gives 3.
                _ = int.TryParse(configService.GetConfig("ExportSubLayerIndex"), out int index);
                return index;
            }
            set
            {
                configService.SaveConfig(new SysConfig
                {
                    Key = "ExportSubLayerIndex",
                    Value = value.ToString()
                });
                RaisePropertyChanged("ExportSubLayerIndex");
            }
        }

        // property
        public bool IsPreviewPropertyTemplate { get; set; } = true;
        public bool IsSetTo3DSelectedPartContinue { get; set; } = true;
        public bool IsRemoveAllColorForBody { get; set; } = true;
        public string ColorInPropertyTemplate { get; set; }

        public bool IsSetTo3DSelectedPart { get; set; } = true;

        // if true , it will reframe the product when highlight it in CATIA
        public bool IsReframeOnInCATIA { get; set; } = true;

        // if true , it will highlight the product when clicking the item in the preview list
        public bool IsHighLightInCATIA { get; set; } = true;

        public bool IsUpdateMaterial { get; set; } = true;
        public bool IsMaterialToPart { get; set; } = true;
        public bool IsMaterialToBody { get; set; } = true;
        public string NewPropertyValue { get; set; }
        public string NewPropertyName { get; set; }
        public PropertyKeyValue SelectedPropertyInProductProperties { get; set; }

        // is covering the property of the product model
        public bool IsCoverPropertyMode { get; set; } = true;

        #region 按钮动画

        public bool IsSaveParametersToCATIABtnAnimate { get; set; } = true;

        public bool IsGetTreeBtnAnimate { get; set; } = true;

        #endregion

        public string GetTreeStatus { get => GetProperty<string>(); set => SetProperty(value); }

        public bool IsBomButtonEnable { get; set; } = true;

        /// <summary>
        /// Replacing the whole collection goes through SetProperty and notifies the view.
        /// RemoveSelectedNodes relies on this by assigning a new collection.
        /// </summary>
        public ObservableCollection<ProductInfoExcelDTO> ProductInfoList { get => GetProperty<ObservableCollection<ProductInfoExcelDTO>>(); set => SetProperty(value); }

        public ObservableCollection<ProductInfoExcelDTO> SelectedTreeNodes { get; set; }

        // the model of property template group or not
        public bool IsPropertyModelGroup { get; set; } = true;

        public ObservableCollection<string> MaterailList { get; set; }

        public void GetCatiaVersion()
        {
            // A positive number picks the versioned image, so 5 gives ".../catia v5.png". Zero or
            // a negative result falls back to the generic CATIA 1.0 image.
            var c = GetCATIAVersion();
            
            if (c > 0)
                CATIAVersionImagePath = $"pack://application:,,,/CatiaAider;component/Images/To Excel/BOM/catia v{c}.png";
            else
                CATIAVersionImagePath = $"pack://application:,,,/CatiaAider;component/Images/CATIA 1.0.png";
            
        }


        #region 文件导入导出

        public override void FinalAction()
        {
            // The container runs this once as the view model is built, before any state is read: nothing to save.
            if (!_statesLoaded) return;
            // The steps run in order inside one try block. An exception in any step skips every
            // later one, including the SQLite write, and is only written to debug output.
            try
            {
                this.SaveStates();

                // Save the Components customization set when loses the focus
                this.SaveComponentsCustomizationSet();

                // The selected nodes are stored as JSON under the key "Structure". When
                // SelectedTreeNodes is null, both this save and the next one are skipped.
                if (this.SelectedTreeNodes != null)
                    this.configService.SaveConfig(new SysConfig
                    {
                        Key = "Structure",
                        Value = JsonConvert.SerializeObject(this.SelectedTreeNodes)
                    });

                // save auto remove nodes config
                if (this.SelectedTreeNodes != null)
                    this.configService.SaveConfig(new SysConfig
                    {
                        Key = "AutoRemoveNodesConfigInPropertyView",
                        Value = this.AutoRemoveNodesConfigInPropertyView
                    });

                // The three SQLite calls run in this order on the PartsPropertiesXMLModel type, so
                // ColorInPartNumber is inserted only after the create and delete calls on that
                // same type have run.
                MySqliteHelper.CreateDataSetable<PartsPropertiesXMLModel>();
                MySqliteHelper.DeleteDataSetable<PartsPropertiesXMLModel>();
                MySqliteHelper.InsertPartsPropertiesXMLModels(this.ColorInPartNumber);
                Debug.WriteLine("Has saved states: ColorInPartNumber");
            }
            catch (Exception e) 
            { 
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }
        }

        private void OnApplicationStartup(object sender, EventArgs e)
        {
            try
            {
                // LoadStates runs first, ahead of the steps below that read KeepLastBrowseSize,
                // AssignPropertyTemplateConfig and ComponentsOrderInAssignPropertiesAndTemplates.
                this.LoadStates();

                // after loaded the components, we should restore last configuration for components
                this.ApplyJsonToDataGridForComponents();
                // ApplyJsonToDataGridForComponents is not awaited. This message and the steps
                // below run while it still waits out its one-second delay, and its exceptions are
                // handled inside it.
                Debug.WriteLine("Has apply configuration to data grid for components");

                // we should load the latest window size data
                if (this.KeepLastBrowseSize)
                {
                    // The size is looked up under the key "AssignPropertyTemplateViewModel" and
                    // applied only when a record comes back.
                    var theWindowSize = MySqliteHelper.GetWindowSizeModel("AssignPropertyTemplateViewModel");
                    if (theWindowSize != null)
                    {
                        this.View.Height = theWindowSize.Height;
                        this.View.Width = theWindowSize.Width;
                    }
                    Debug.WriteLine("Has apply window size to data grid for components");
                }

                // we should resume the section's layout
                var window = this.View as AssignPropertyTemplateView;
                // The as-cast yields null when View is some other type, and in that case the
                // docking layout is not restored.
                if (window != null)
                {
                    TryRestoreLayout(window.PropertyDockingManager, this.AssignPropertyTemplateConfig);
                }


                Debug.WriteLine($"Loaded the components, and Order:{this.ComponentsOrderInAssignPropertiesAndTemplates}");
                try
                {
                    if (!string.IsNullOrEmpty(this.ComponentsOrderInAssignPropertiesAndTemplates))
                    {
                        // Each comma-separated number becomes the Order of the component at the
                        // same position. For "2,0,1", components A, B and C get 2, 0 and 1, and
                        // the sort below lists them as B, C, A.
                        var orderInString = this.ComponentsOrderInAssignPropertiesAndTemplates.Split(',').ToList().Select(c => { return Convert.ToInt32(c); }).ToList();
                        int index = 0;
                        foreach (var item in orderInString)
                        {
                            // A non-number, or more entries than there are components, throws into
                            // the inner catch. Order values set before the failure stay, but the
                            // collection is not re-sorted.
                            AssignPropertiesAndTemplatesComponents[index].Order = item;
                            index++;
                        }
                        // Components beyond the last entry keep their previous Order. OrderBy is
                        // stable, so components with equal Order keep their current relative
                        // position in the new collection.
                        this.AssignPropertiesAndTemplatesComponents = new ObservableCollection<Control>(this.AssignPropertiesAndTemplatesComponents.OrderBy(c => c.Order));
                        Debug.WriteLine("Sorted the component by `Order` attribute");
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Failed to sort the components, because of:{ex.Message}");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                Debug.WriteLine(ex.StackTrace);
            }
        }

        private async Task ApplyJsonToDataGridForComponents()
        {
            try
            {
                // wait to next frame
                await Task.Delay(1000);

                // PropertyTemplates is replaced only when the last opened path is set and
                // deserialization returns a list. The iterative apply below still runs when
                // deserialization returns null, and then it works on the existing templates.
                if (!string.IsNullOrEmpty(FileIOService.Instance.LastOpenedPath_Components))
                {
                    var node = FileIOService.Instance.DeserializeJsonToPropertyModelDto(FileIOService.Instance.LastOpenedPath_Components);
                    if (node != null)
                    {
                        PropertyTemplates = new ObservableCollection<PropertyModelDto>(node);
                    }

                    // 遍历所有节点(PropertyTemplates)，以0.5-1s的速度，调用`ApplyPropertyTemplateToProperty`方法;
                    this.ApplyPropertiesIterativly();
                }
            }
            catch (Exception ex)
            {
                // Errors from loading or applying end here and go only to debug output, so startup
                // carries on without the templates.
                Debug.WriteLine("Failed at ApplyJsonToDataGridForComponents: {0}, Trace:{1}", ex.Message, ex.StackTrace);
            }
        }
        #endregion

        public ObservableCollection<PropertyModelDto> PropertyTemplates { get => GetProperty<ObservableCollection<PropertyModelDto>>(); set => SetProperty(value); }
        public ObservableCollection<PropertyKeyValue> SelectedProductProperties { get => GetProperty<ObservableCollection<PropertyKeyValue>>(); set => SetProperty(value); }

        public PropertyModelDto SelectedPropertyTemplate { get; set; }

        public PropertyKeyValue SelectedPropertyInPreviewList { get; set; }


        private void RemoveSelectedNodes()
        {
            // SelectedTreeNodes must not be null here, since Any() is called on it. An empty
            // selection returns without touching the tree.
            if (!SelectedTreeNodes.Any())
            {
                return;
            }

            // Removal works on the collected nodes, and only those nodes are later taken out of
            // SelectedTreeNodes.
            var productInfoList = CollectSelectedNodes(this.SelectedTreeNodes);

            var resultList = RemoveNodesFromTree(productInfoList, this.ProductInfoList);

            // Assigning a new collection goes through the ProductInfoList setter and raises change
            // notification, so the bound tree shows the result of RemoveNodesFromTree.
            this.ProductInfoList = new ObservableCollection<ProductInfoExcelDTO>(resultList);

            foreach (var item in productInfoList)
            {
                this.SelectedTreeNodes.Remove(item);
            }
        }


        #region 其他方法

        private void SelectTheBomView()
        {
            // Toggles between the two views: 0 becomes 1, and 1 or any other value becomes 0.
            BomViewIndex = BomViewIndex == 0 ? 1 : 0;
            RaisePropertyChanged("BomViewIndex");
        }

        #endregion

        private void OpenCOnfigFiles(string v)
        {
            // The string is passed unchanged to configService.OpenConfigPath.
            this.configService.OpenConfigPath(v);
        }
    }
}
