/*
 * Holds the bindable state of a drawing-generation panel: commands, sheet-size and view-direction
 * flags, BOM data, export options and a product tree read from the active CATIA document. Every
 * property reads and writes through the base class's GetProperty/SetProperty store. Getters pass
 * GetProperty a literal: true for nearly every flag, false for the two A1 sheet flags, and 1 for
 * ImportLayerDepth. Some setters run a refresh helper right after storing, such as the tooltip,
 * direction-image or depth-visibility updates, so dependent UI text follows each change.
 * GetTreeAction turns the document's tree items into ProductInfoDrawingDTO nodes through
 * ConvertProductInfoToDTO, and FinalAction builds the grid commands.
 */
#nullable enable
using CatiaAider.Modules.DrawingModule.Models;
using INFITF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using ProductInfoBase = System.Windows.Xaml.Models.Demo.ProductInfoBase;
using System.Windows.Xaml.Models;
using System.Windows.Xaml.Shared.Extensions;
using INFITF.AiderExtensions;
using Prism.Commands;

namespace CatiaAider.Modules.DrawingModule.ViewModels;

public partial class DrawingViewModel : MyBindableBase
{
    /// <summary>
    /// Commands live in the base class's property store like any other value. The trailing ! only
    /// silences the nullable warning on the store's result, so reading one before it is assigned
    /// can still yield null.
    /// </summary>
    public DelegateCommand DefaultDrawingFileCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    /// <summary>
    /// Takes the DataGrid as its command parameter, so the handler can act on the grid instance the
    /// view passes in.
    /// </summary>
    public DelegateCommand<DataGrid> UpdateBomCommand
    {
        get => GetProperty<DelegateCommand<DataGrid>>()!;
        set => SetProperty(value);
    }

    public DelegateCommand<DataGrid> PreviewBomCommand
    {
        get => GetProperty<DelegateCommand<DataGrid>>()!;
        set => SetProperty(value);
    }

    public DelegateCommand EnsureDirectionCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand AlignViewByEdgeCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand ReSpecifyDirectionCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand<string> DirectionRoatateCommand
    {
        get => GetProperty<DelegateCommand<string>>()!;
        set => SetProperty(value);
    }

    public DelegateCommand AddOneNodeToTreeCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand ClearTreeCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand RemoveSelectedNodesCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand<ProductInfoDrawingDTO> TreeViewSelectedItemChangedCommand
    {
        get => GetProperty<DelegateCommand<ProductInfoDrawingDTO>>()!;
        set => SetProperty(value);
    }

    public DelegateCommand GetTreeCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    public DelegateCommand<string> GetSelectedProductProjectOrentationCommand
    {
        get => GetProperty<DelegateCommand<string>>()!;
        set => SetProperty(value);
    }

    public DelegateCommand ModifyStandardDetailDrawingPathCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    }

    /// <summary>
    /// Parameterised by a string, like ExportDwgMergeCommand below, so one command serves several
    /// buttons that differ only in the argument they pass.
    /// </summary>
    public DelegateCommand<string> DrawingCommand
    {
        get => GetProperty<DelegateCommand<string>>();
        set => SetProperty(value);
    }

    public DelegateCommand<string> ExportDwgMergeCommand
    {
        get => GetProperty<DelegateCommand<string>>();
        set => SetProperty(value);
    }

    public DelegateCommand SelectAllNodeCommand
    {
        get => GetProperty<DelegateCommand>()!;
        set => SetProperty(value);
    } 

    public DrawingSettingViewModel DrawSetting
    {
        get => GetProperty<DrawingSettingViewModel>()!;
        set => SetProperty(value);
    }

    public bool IsHaveBOMData
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    /// <summary>
    /// Each row is a string-keyed dictionary of objects, so the row shape is not fixed at compile
    /// time.
    /// </summary>
    public IEnumerable<IDictionary<string, object>> Rows
    {
        get => GetProperty<IEnumerable<IDictionary<string, object>>>()!;
        set => SetProperty(value);
    }

    public ObservableCollection<string> BomColumns
    {
        get => GetProperty<ObservableCollection<string>>()!;
        set => SetProperty(value);
    }

    /// <summary>
    /// Get-only and created once, so the same collection instance stays bound for the object's
    /// lifetime. Its contents must be changed in place, because the property itself cannot be
    /// replaced.
    /// </summary>
    public ObservableCollection<DrawingBomRow> BomRows { get; } = new();

    /// <summary>
    /// The ! on an int has no effect. The setter stores first and then calls
    /// UpdateShowImportDrawingDepthVisible, so the visibility refresh runs after the new depth is
    /// in the store.
    /// </summary>
    public int SelectedImportLayerDepth
    {
        get => GetProperty<int>()!;
        set
        {
            SetProperty(value);
            UpdateShowImportDrawingDepthVisible();
        } 
    }

    /// <summary>
    /// Read-only here with no matching setter, so nothing in this class changes it.
    /// </summary>
    public int ImportLayerDepth => GetProperty(1);

    /// <summary>
    /// After storing, the setter replays the tree-selection command when one or more nodes are
    /// selected. This reruns selection handling under the new flag. With three selected nodes it
    /// runs with the third, the last one. A null SelectedTreeNodes makes the comparison false, so
    /// nothing runs.
    /// </summary>
    public bool IsSelectAllDrawSub
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);
            if (SelectedTreeNodes?.Count > 0)
                GetProperty(() => TreeViewSelectedItemChangedCommand).Execute(SelectedTreeNodes.Last());
        } 
    }

    public bool IsOnlyCreateIsometricForAssembly
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsGenerateWeight
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public string AutoRemoveNodesConfigInDrawingView
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    /// <summary>
    /// Kept as a string so the text box can hold any typed input. The range attribute carries the 0
    /// to 10,000 bounds and the message shown when the text falls outside them.
    /// </summary>
    [NumberFloatRangeRule(0, 10_000, "DWG合并间距必须是0~10000之间的数字")]
    public string DwgMergeSpacing
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    public bool IsAutoCalculateMainViewDirection
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public string SelectedMirroStyle
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    public ObservableCollection<string> MirroCountStyles
    {
        get => GetProperty<ObservableCollection<string>>()!;
        set => SetProperty(value);
    }
    public bool IsNotCreateImage
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsVWStandardBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsDwgVMergeBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsDwgHMergeBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsReSpecifyDirectionBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsOneSheetBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsMultiSheetBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsModifyStandardDetailDrawingPathBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsAllProductBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsEachProductBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsGetTreeBtnAnimate
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsCreateImgForEachPrd
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsInNewDrawing
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    /// <summary>
    /// Computed from IsInNewDrawing and never stored, so the two values are always opposite.
    /// </summary>
    public bool IsInCurrentDrawing => !IsInNewDrawing;

    public bool IsAppendToCurrentSheet
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public string ExcelPath
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    public bool IsUseBOM
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsWithDrawingFrame
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    /// <summary>
    /// Each of the four direction flags calls UpdateDirectionImageAndTipText after SetProperty. Any
    /// read of these flags inside that call therefore sees the value just set.
    /// </summary>
    public bool IsBottomViewSelected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateDirectionImageAndTipText();
        } 
    }

    public bool IsTopViewSelected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateDirectionImageAndTipText();
        }
    }

    public bool IsRightViewSelected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateDirectionImageAndTipText();
        }
    }

    public bool IsLeftViewSelected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateDirectionImageAndTipText();
        }
    }

    /// <summary>
    /// Stored as a string rather than a bool.
    /// </summary>
    public string ReDirectionControlVisible
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    public string GetTreeStatus
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    public BitmapImage DrawingDirectionImage
    {
        get => GetProperty<BitmapImage>()!;
        set => SetProperty(value);
    }

    public bool IsDrawingAssembly
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    
    public bool IsMirrorUnit
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public int QuantitiesMultiplyIndex
    {
        get => GetProperty<int>()!;
        set => SetProperty(value);
    }



    /// <summary>
    /// Ordered selection. IsSelectAllDrawSub relies on Last() being the most recently relevant
    /// node.
    /// </summary>
    public ObservableCollection<ProductInfoDrawingDTO> SelectedTreeNodes
    {
        get => GetProperty<ObservableCollection<ProductInfoDrawingDTO>>()!;
        set => SetProperty(value);
    }

    public ObservableCollection<ProductInfoDrawingDTO> ProductInfoTree
    {
        get => GetProperty<ObservableCollection<ProductInfoDrawingDTO>>()!;
        set => SetProperty(value);
    }

    /// <summary>
    /// Sheet-size flags used for assemblies, separate from the part flags below. Their setters run
    /// no refresh. A1 starts from false, the rest from true.
    /// </summary>
    public bool IsA0SelectedAssy
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsA1SelectedAssy
    {
        get => GetProperty(false);
        set => SetProperty(value);
    }

    public bool IsA2SelectedAssy
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsA3SelectedAssy
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsA4HSelectedAssy
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsA4SelectedAssy
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    /// <summary>
    /// Part sheet-size flags. Each setter calls UpdateOneDrawingCommandToolTip after storing, so
    /// the one-drawing command's tooltip is rebuilt from the updated selection. A1 again starts
    /// from false.
    /// </summary>
    public bool IsA0Selected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        } 
    }

    public bool IsA1Selected
    {
        get => GetProperty(false);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        }
    }

    public bool IsA2Selected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        }
    }

    public bool IsA3Selected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        }
    }

    public bool IsA4HSelected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        }
    }
    
    public bool IsA4Selected
    {
        get => GetProperty(true);
        set
        {
            SetProperty(value);

            UpdateOneDrawingCommandToolTip();
        }
    }

    public string DrawingTemplatePath
    {
        get => GetProperty<string>()!;
        set => SetProperty(value);
    }

    
    public bool IsFirstProjection
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public bool IsCreateIsometricDrawing
    {
        get => GetProperty(true);
        set => SetProperty(value);
    }

    public ObservableCollection<PropertyKeyValue> SelectedProductProperties
    {
        get => GetProperty<ObservableCollection<PropertyKeyValue>>()!;
        set => SetProperty(value);
    }

    #region Command actions

    /// <summary>
    /// Mirrors a ProductInfoBase tree as ProductInfoDrawingDTO nodes through a recursive local
    /// function. Each node gets its Parent link and a dotted positional prefix. The root is passed
    /// a null parent and an empty prefix, so its children become ".1", ".2", and the first child of
    /// ".2" becomes ".2.1". A node whose Children is null is treated as having none. Recursion
    /// depth equals the tree depth.
    /// </summary>
    public static ProductInfoDrawingDTO ConvertProductInfoToDTO(ProductInfoBase productInfo)
    {
        ProductInfoDrawingDTO? convertProductInfoToDTO(ProductInfoBase productInfo, ProductInfoDrawingDTO parentProductInfo, string prefix)
        {
            var productInfoDTO = new ProductInfoDrawingDTO(productInfo)
            {
                Parent = parentProductInfo,
                Prefix = prefix
            };
            // Select((x, i) => (i, x)) pairs each child with its zero-based index, and i + 1 makes
            // the prefix one-based. Children! assumes the DTO constructor has already created the
            // child collection.
            foreach (var (i, child) in (productInfo.Children ?? Enumerable.Empty<ProductInfoBase>()).Select((x, i) => (i, x))) productInfoDTO.Children!.Add(convertProductInfoToDTO(child, productInfoDTO, $"{prefix}.{i + 1}"));
            return productInfoDTO;
        }
        return convertProductInfoToDTO(productInfo, null!, ""/* 根节点没有前缀（为空串） */)!;
    }

    /// <summary>
    /// Wrapped in ExcuteAction, which receives the work as a lambda. The extension's task is read
    /// through .Result, which blocks until the tree items arrive.
    /// </summary>
    public void GetTreeAction()
    {
        ExcuteAction(() =>
        {
            var productInfoTrees = catia.ActiveDocument.PackageExtGetTreeItems().Result;
            // An empty result throws before ProductInfoTree is assigned, so the previously shown
            // tree is left as it was.
            if (productInfoTrees.Length == 0) throw new Exception("该文档打包功能目前只支持 CATProduct 文档~（本例子放在 demo-user 的家下了。其中的 condition 通配符可以用星号 * 代替。）");
            // Each root is converted separately, and a new collection replaces the old one rather
            // than being merged into it.
            ProductInfoTree = new(productInfoTrees.Select(x => ConvertProductInfoToDTO(x)!));
        });
    }

    #endregion

    /// <summary>
    /// Overrides the base hook to build the grid commands through CreateGridCommands.
    /// </summary>
    public override void FinalAction()
    {
        CreateGridCommands();
    }
}
