/*
 * Reads the active CATIA document into a tree of ProductInfoRePartNumberDTO nodes held in
 * ProductInfoList, derives new part-number strings for those nodes, applies them in CATIA and
 * saves the documents into per-part-number folders. GetTree builds the list from the active
 * document and the current selection, and CreateNewLine names nodes. ApplyPartNumbersToCatia sets
 * _app, configures CATIA and then runs PartNumberCreator on the UI context. SaveNodesCommandMethod
 * walks every root through RecursionSave and SaveFileOpertion into the folder that
 * SelectSaveFolder stored in _selectedFolderForSaveNodes. SaveGlobalOptions writes the option
 * properties into _tagSettingService on background tasks, and FinalAction resets progress state
 * after a CATIA run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Shell;
using System.Windows.Xaml.Models.Demo;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
using CatiaAider.Modules.RePartNumberModule.Models;
using CatiaAider.Modules.RePartNumberModule.Services;
using CatiaInterop.Shared.CatiaInvokers;
using CatiaInterop.Shared.Helpers;
using INFITF;
using MECMOD;
using Prism.Commands;
using Prism.Services.Dialogs;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.RePartNumberModule.ViewModels;

public partial class RePartNumberViewModel : MyBindableBase
{
    /// <summary>
    /// Fire-and-forget async void: the caller cannot await it, and an exception from
    /// GetCATIAVersion surfaces on the synchronization context rather than at the caller. A blank
    /// result changes nothing.
    /// </summary>
    public async void GetCatiaVersion()
    {
        string resultCatiaVersion = await InvokeCatiaHelper.GetCATIAVersion();
        if (!string.IsNullOrWhiteSpace(resultCatiaVersion))
        {
            // This is a substring test, so any version text containing "23." switches the
            // save-in-mother-product-folder option off. SaveGlobalOptions later stores that
            // property under "DontRedirectFilePath". Other versions keep the current setting.
            if (resultCatiaVersion.Contains("23."))
            {
                IsSaveInMotherPrdFolder_GlobalOptions_RePartNumber = false;
            }
        }
    }
    public DelegateCommand<string> SaveNodesCommand { get; set; }

    public DelegateCommand RemoveSelectedNodesCommand { get; set; }

    public DelegateCommand ClearAllProductInfoCommand { get; set; }

    public DelegateCommand GetTreeCommand { get; set; }

    public DelegateCommand<ProductInfoRePartNumberDTO> TreeViewSelectedItemChangedCommand { get; set; }

    public DelegateCommand<string> NewRePartNumberPreviewCommand { get; set; }

    public DelegateCommand ReInstanceNameCommand { get; set; }

    public DelegateCommand GetPartNumberCommand { get; set; }

    public DelegateCommand ExcuteToCATIACommand { get; set; }

    public DelegateCommand SaveByTreeCommand { get; set; }

    public DelegateCommand SaveAllToFolderCommand { get; set; }

    /// <summary>
    /// The string argument only drives ClickAnimate. Saving needs a target folder from
    /// SelectSaveFolder and a tree from GetTree. An empty ProductInfoList skips the guard and saves
    /// nothing.
    /// </summary>
    private void SaveNodesCommandMethod(string obj)
    {
        ClickAnimate(obj);

        Document oDocument = _app.ActiveDocument;
        if (ProductInfoList.Count > 0)
        {
            // FullName minus Name leaves the document's folder with its trailing backslash:
            // "D:\work\A.CATProduct" minus "A.CATProduct" gives "D:\work\", the same form
            // SelectSaveFolder stores. The folder comparison ignores case but the file-name
            // comparison does not. Saving stops only when all three conditions hold.
            if (oDocument.FullName[..^oDocument.Name.Length].ToLower() == _selectedFolderForSaveNodes.ToLower()
                && oDocument.Name == $"{ProductInfoList[0].PartNumber}.CATProduct"
                && ProductInfoList[0].ReferenceProduct is not null)
            {
                _ = _uiService.ShowMessageAsync("图纸所在文件夹和第一个零件名称不可以相同,请修改！", "警告");
                return;
            }
        }

        // savedSet is shared by all roots, so a reference document reached from several roots is
        // written once. Each root gets a fresh visited set, so a part number already seen in one
        // root's tree can still be visited under another root.
        HashSet<string> savedSet = new HashSet<string>();
        ObservableCollection<SaveTreeResultItem> allResults = new ObservableCollection<SaveTreeResultItem>();

        foreach (var item in ProductInfoList)
        {
            // Each node receives the same active document. Which file is written for a node is
            // left to SaveAsCATPartAndCATProduct, which also receives the node.
            RecursionSave(item, _selectedFolderForSaveNodes, _app.ActiveDocument, savedSet,
                new HashSet<string>(), allResults, _app);
        }

        // The collected log is kept in AllSaveTreeResultItem and then shown.
        AllSaveTreeResultItem = allResults;
        ShowSaveTreeResult(allResults);
    }

    /// <summary>
    /// This is a pre-order depth-first walk, so a node is saved before its children. The last four
    /// parameters default to off, and recordAllModeledParts and tmpNames are only handed down to
    /// the recursive calls.
    /// </summary>
    private void RecursionSave(ProductInfoRePartNumberDTO o, string redirectedFolder,
        Document modelDocument, HashSet<string> savedDocHashSet, HashSet<string> visited, ObservableCollection<SaveTreeResultItem> allResults,
        Application catiaApp, Dictionary<string, string> recordAllModeledParts = null, List<string> tmpNames = null,
        bool isSaveCgr = false, bool isShowInfo = false)
    {
        // visited is keyed by part number. A later node whose part number was already seen, for
        // example a second instance of the same component, is skipped together with its whole
        // subtree.
        if (visited.Contains(o.PartNumber)) return;
        visited.Add(o.PartNumber);
        // A false result is logged as a failure only when the node carries an Error text. Nodes
        // skipped because they are already saved, not marked effective or without a reference
        // produce no log line.
        if (!SaveFileOpertion(o, redirectedFolder, modelDocument, savedDocHashSet, allResults, isShowInfo)
            && !string.IsNullOrEmpty(o.Error))
        {
            LogSaveTreeInfo(allResults, true, $"保存失败，{o.Error}");
        }

        if (isSaveCgr)
        {
            // When enabled, the CGR export command runs once per visited node, whether or not that
            // node's save succeeded.
            EffectiveResourcesService.LightExecuteCATIAAfterCommand(catiaApp, "File.CGRExport");
        }
        foreach (var child in o.Children)
        {
            RecursionSave(child as ProductInfoRePartNumberDTO, redirectedFolder,
                modelDocument, savedDocHashSet, visited, allResults, catiaApp, recordAllModeledParts, tmpNames, isSaveCgr, isShowInfo);
        }
    }

    /// <summary>
    /// Acts only on a node that is not yet saved, is marked for renumbering and has no Error;
    /// anything else returns false at once. True means a save call was issued for this node.
    /// </summary>
    private bool SaveFileOpertion(ProductInfoRePartNumberDTO productInfo, string redirectedFolder,
        Document document, HashSet<string> savedDocHashSet, ObservableCollection<SaveTreeResultItem> allResults,
        bool isShowDocumentInfo)
    {
        if (!productInfo.IsFileSaved && productInfo.IsEffectiveRePartNumber && string.IsNullOrEmpty(productInfo.Error))
        {
            string reference = productInfo.ReferenceProduct;

            // An empty reference, or no folder to save into, ends with false before any folder is
            // created. Each node is saved into a folder named after its part number inside the
            // chosen folder.
            if (string.IsNullOrEmpty(reference)) return false;
            string directory = redirectedFolder;
            if (string.IsNullOrWhiteSpace(directory)) return false;

            // The chosen folder is passed through Str2DBCInWindowsFolder before any folder name is
            // built from it.
            directory = EffectiveResourcesService.Str2DBCInWindowsFolder(directory);

            // The part number is appended without a separator, so the folder must end with a
            // backslash, as SelectSaveFolder provides: "D:\out\" and "P100" give "D:\out\P100".
            string resultFolder = EffectiveResourcesService.CreateNewFolder(directory + productInfo.PartNumber);

            // Duplicates are detected by reference document path. Two nodes pointing at the same
            // file save it once, and the second returns false without logging.
            if (productInfo.ReferenceProduct is not null && !savedDocHashSet.Contains(reference))
            {

                // The save path is the new folder plus the part number with no extension, e.g.
                // "D:\out\P100\P100".
                string path = Path.Combine(resultFolder, productInfo.PartNumber);

                string newPartNumber = productInfo.PartNumber;
                EffectiveResourcesService.SaveAsCATPartAndCATProduct(document, path, productInfo, newPartNumber);

                savedDocHashSet.Add(reference);

                // The entry shows the document's FullName as read after the save call. It is
                // written only when isShowDocumentInfo is set.
                LogSaveTreeInfo(allResults, isShowDocumentInfo, $"保存文件:{document.FullName}");

            }
            else
            {
                return false;
            }
            return true;
        }
        return false;
    }

    private bool SaveDocumentAs(Document document, string resultFolder, string newPartNumber, string newFilePath, string currentDocPath, bool isDontRedirectFilePath, HashSet<string> savedDocHashSet, ObservableCollection<SaveTreeResultItem> allResults, bool isShowInfo)
    {
        // The part number is changed first, so the saved file carries the new one.
        // With isDontRedirectFilePath set, the document is saved under the new path but keeps its
        // current part number. Document types other than part and product are never renamed.
        if (!isDontRedirectFilePath)
        {
            if (document.DocumentType == CatDocumentType.catPart)
            {
                ((PartDocument)document).Product.PartNumber = newPartNumber;
            }
            else if (document.DocumentType == CatDocumentType.catProduct)
            {
                ((ProductDocument)document).Product.PartNumber = newPartNumber;
            }

        }        

        // Returns true whenever SaveAs returns. An exception from SaveAs propagates to the caller
        // instead of producing false.
        document.SaveAs(newFilePath);

        return true;
    }

    /// <summary>
    /// Adds up to three log lines in the order folder, file name, error, each only for a non-empty
    /// argument. The file-name line is always hidden and the error line always shown; isShowInfo
    /// governs only the folder line.
    /// </summary>
    private void LogSaveResult(ObservableCollection<SaveTreeResultItem> allResults, string mainTargetFolder, bool isShowInfo,
        string errorMesage=null, string resultFolder = null, string currentDocPath = null)
    {

        if (!string.IsNullOrEmpty(resultFolder)) LogSaveTreeInfo(allResults, isShowInfo, $"创建文件夹: {resultFolder}");

        if (!string.IsNullOrEmpty(currentDocPath)) LogSaveTreeInfo(allResults, false, $"文件名: {currentDocPath}");

        if (!string.IsNullOrEmpty(errorMesage)) LogSaveTreeInfo(allResults, true, $"保存失败: {errorMesage}");
    }
    /// <summary>
    /// Clears the node list and _allReferenceProductDictionary together, so no reference entries
    /// remain for nodes that are gone.
    /// </summary>
    private void ClearProductInfos(ObservableCollection<ProductInfoRePartNumberDTO> productInfoList)
    {
        productInfoList.Clear();
        _allReferenceProductDictionary.Clear();
    }

    /// <summary>
    /// A file dialog picks the folder: the user chooses any CATProduct or cgr file and only its
    /// folder is kept. Cancelling leaves the previous folder in place.
    /// </summary>
    private void SelectSaveFolder(string obj)
    {
        ClickAnimate(obj);
        var dialog = new Microsoft.Win32.OpenFileDialog();
        dialog.Multiselect = false;
        dialog.Title = "选择保存目录";
        dialog.Filter = "Catia Prd文件(*.CATProduct *.cgr)|*.CATProduct;*.cgr";
        if (dialog.ShowDialog() == true)
        {
            string fullName = dialog.FileName;
            int index = fullName.LastIndexOf('\\');
            // ++index keeps the final backslash. For "D:\out\A.CATProduct", LastIndexOf('\\') is
            // 6, so the slice [..7] gives "D:\out\", the form SaveFileOpertion appends part
            // numbers to.
            _selectedFolderForSaveNodes = fullName[..++index];
        }
    }

    /// <summary>
    /// Takes the reference file name without extension, gathers its child product names and asks
    /// GetCorrespondingRefProduct on each root in order. Select is lazy, so the search stops at the
    /// first root that yields a node. A match becomes the selected node; otherwise a notice is
    /// shown.
    /// </summary>
    private void LocateReferenceProduct(ProductInfoRePartNumberDTO obj)
    {
        string fileName = Path.GetFileNameWithoutExtension(obj.ReferenceProduct);
        List<string> childsReferenceProduct = EffectiveResourcesService.GetAllPrdChildNames(fileName, false);
        var findResult = ProductInfoList.Select(a => EffectiveResourcesService.GetCorrespondingRefProduct(a, fileName, childsReferenceProduct)).FirstOrDefault(a => a is not null);

        if (findResult is not null)
        {
            SelectedProductInfoRePartNumber = findResult;
        }
        else
        {
            _ = _uiService.ShowMessageAsync("未找到引用部件", "提示");
        }
    }

    /// <summary>
    /// Runs after a CATIA execution. It clears the taskbar progress and resets HasPreviewed. It
    /// then reports the elapsed _time with a count equal to _sumCommand plus the items in
    /// _fromCatiaCollection.
    /// </summary>
    public override void FinalAction()
    {
        _taskBarAvalonService.ProgressState = TaskbarItemProgressState.None;

        HasPreviewed = false;
        DoWhenExcuteCatiaCompleted(_time,
                                  _sumCommand + _fromCatiaCollection.Count,
                                  string.Empty);
    }

    /// <summary>
    /// Chooses a name for one node. The case guards are tried top to bottom, so a name matching
    /// AttentionSet is handled before the ignore list is consulted. Every path ends in
    /// SetProductInfoDtoNameReference, honouring the change-file-name option: for this node, or, in
    /// the attention case without unit renaming, for its descendants.
    /// </summary>
    private void CreateNewLine(ProductInfoRePartNumberDTO productInfo, List<string> findContents, List<string> insertContents,
        List<string> ignoreContents, List<string> ignoreInsertContents, string currentProduceName, bool isEffectiveExpand)
    {
        switch (isEffectiveExpand)
        {
            // AttentionSet entries are matched as substrings of the name. With unit renaming on,
            // the node becomes prefix + name + suffix: "U_" and "_A" turn "Frame" into
            // "U_Frame_A". With it off, this node is not renamed and each child is processed with
            // its own PartNumber.
            case true when AttentionSet.Any(currentProduceName.Contains):
                {
                    switch (IsModifyUnitPartNumber)
                    {
                        case true:
                            currentProduceName = $"{UnitProductPrefix}{currentProduceName}{UnitProductSuffix}";
                            SetProductInfoDtoNameReference(productInfo, currentProduceName, IsChangeFileName_GlobalOptions_RePartNumber);
                            break;
                        default:
                            foreach (ProductInfoRePartNumberDTO child in productInfo.Children.OfType<ProductInfoRePartNumberDTO>())
                            {
                                CreateNewLine(child, findContents, insertContents, ignoreContents, ignoreInsertContents, child.PartNumber, isEffectiveExpand);
                            }
                            break;
                    }
                    break;
                }
            case true when !ContainsAny(ignoreContents, currentProduceName):
                {
                    // A node with other instance paths takes the parent of the first of them. A
                    // node whose part number is exactly "Product1" has no parent, and any other
                    // node uses GetParentProductInfo. Without a parent the insertion branch below
                    // is skipped.
                    ProductInfoRePartNumberDTO currentParent = productInfo.ElseProductInfoInstancePaths.Count > 0 ? GetParentProductInfo(productInfo.ElseProductInfoInstancePaths.FirstOrDefault())
                                                              : productInfo.PartNumber is "Product1" ? null
                                                              : GetParentProductInfo(productInfo);
                    string insertString = insertContents.Aggregate(string.Empty,
                        (current, notAllowedString) => current.Replace(notAllowedString, string.Empty))
                        .Trim(' ');
                    switch (insertString.Length)
                    {
                        case > 0 when currentParent is not null
                                      && !ignoreInsertContents.Any(ignoreInsertContent => Regex.IsMatch(currentParent.PartNumber, ignoreInsertContent)):
                        {
                            string insertHeadString = findContents.Where(insertString.Contains).Aggregate(insertString,
                                              (current, find) => current.Replace(find, string.Empty)).Trim();
                            if (insertHeadString.StartsWith("_") || insertHeadString.StartsWith("-"))
                            {
                                insertHeadString = insertHeadString[1..];
                            }
                            string insertTailString = findContents.Where(insertString.Contains).Aggregate(insertString,
                                              (current, find) => current.Replace(find, string.Empty)).Trim();
                            if (insertTailString.EndsWith("_") || insertTailString.EndsWith("-"))
                            {
                                insertTailString = insertTailString[..^1];
                            }
                            string gen = insertHeadString.Length is 0
                                ? $"{insertTailString}_{currentProduceName}"
                                : insertTailString.Length is 0
                                    ? $"{currentProduceName}_{insertHeadString}"
                                    : $"{insertHeadString}_{currentProduceName}_{insertTailString}";
                            SetProductInfoDtoNameReference(productInfo, gen, IsChangeFileName_GlobalOptions_RePartNumber);
                            break;
                        }
                        default:
                            SetProductInfoDtoNameReference(productInfo, currentProduceName, IsChangeFileName_GlobalOptions_RePartNumber);
                            break;
                    }
                    break;
                }
            // Reached when expansion is off or the name contains an ignored entry; the node is
            // stored under its current name.
            default:
                SetProductInfoDtoNameReference(productInfo, currentProduceName, IsChangeFileName_GlobalOptions_RePartNumber);
                break;
        }
    }
    /// <summary>
    /// Goes up two levels, Parent.Parent. The result is null when that ancestor is not a
    /// ProductInfoRePartNumberDTO.
    /// </summary>
    private static ProductInfoRePartNumberDTO GetParentProductInfo(ProductInfoBase productInfo)
    {
        return productInfo.Parent.Parent as ProductInfoRePartNumberDTO;
    }

    /// <summary>
    /// A case-sensitive substring test against each entry; an empty list gives false.
    /// </summary>
    private static bool ContainsAny(List<string> notAllowedStrings, string value)
    {
        return notAllowedStrings.Any(value.Contains);
    }

    public bool IsSaveToRootFolderAnimate { get; set; }

    public bool IsSaveToSelectFolderAnimate { get; set; }

    public bool IsSaveByTreeAnimate { get; set; }

    public bool IsSaveAllToFolderAnimate { get; set; }

    public string AutoRemoveNodesConfig { get; set; }

    public string SaveByTreeKeywordsConfig { get; set; }

    public string NoNewFolderKeywordsConfig { get; set; }

    public string GetTreeStatusVisibility { get; set; }

    public bool IsExcuteToCATIABtnAnimate { get; set; }

    public bool HasPreviewed { get; set; }

    public bool IsExcuteToCATIAEnabled { get; }

    public bool IsGetTreeBtnAnimate { get; set; }

    public bool IsModifyUnitPartNumber { get; set; }

    [StringNotChineseRule(null)]
    [StringNotContainInvalidRule(null)]
    public string UnitProductPrefix { get; set; }

    [StringNotContainInvalidRule(null)]
    [StringNotChineseRule(null)]
    public string UnitProductSuffix { get; set; }

    /// <summary>
    /// Feeds the jump-numbering formula in GetTree; with IsJumpNumber off it is not used there.
    /// </summary>
    public int ReadMaxLayer { get; set; }

    public bool IsJumpNumber { get; set; }

    public ObservableCollection<ProductInfoRePartNumberDTO> SelectedTreeNodes { get; set; }

    public bool IsProductEffective_RePartNumbe_RePartNumber { get; set; }

    public bool IsShadowEffective_GlobalOptions_RePartNumber { get; set; }

    public bool IsCgrEffective_GlobalOptions_RePartNumber { get; set; }

    public bool IsChangeFileName_GlobalOptions_RePartNumber { get; set; }

    public bool IsModifyInstanceName { get; set; }

    public bool IsDeleteOldFile_GlobalOptions_RePartNumber { get; set; }

    /// <summary>
    /// Cleared by GetCatiaVersion for "23." versions. It is read as the save-without-redirect flag
    /// and persisted as "DontRedirectFilePath".
    /// </summary>
    public bool IsSaveInMotherPrdFolder_GlobalOptions_RePartNumber { get; set; }

    [NotEmptyRule(null)]
    [StringNotChineseRule(null)]
    [StringNotContainInvalidRule(null)]
    public string Prefix_RePartNumber_RePartNumber { get; set; }

    [StringNotChineseRule(null)]
    [StringNotContainInvalidRule(null)]
    public string Suffix_RePartNumber_RePartNumber { get; set; }

    /// <summary>
    /// Kept as a string; NumberRule and NotEmptyRule check the bound text.
    /// </summary>
    [NumberRule(null)]
    [NotEmptyRule(null)]
    public string InitialIndex_RePartNumber_RePartNumber { get; set; }

    [StringNotContainInvalidRule(null)]
    [NotEmptyRule(null)]
    [StringNotChineseRule(null)]
    public string OriginString_ReplaceString_RePartNumber { get; set; }

    [StringNotChineseRule(null)]
    [StringNotContainInvalidRule(null)]
    public string ReplacedString_ReplaceString_RePartNumber { get; set; }

    [StringNotChineseRule(null)]
    [StringNotContainInvalidRule(null)]
    public string Prefix_AddString_RePartNumber { get; set; }

    [StringNotContainInvalidRule(null)]
    [StringNotChineseRule(null)]
    public string Suffix_AddString_RePartNumber { get; set; }

    /// <summary>
    /// Every property is copied into a local on the calling thread before the tasks start. The
    /// background writes therefore use the values as of the call, and no task reads view-model
    /// properties. Five groups go to _tagSettingService under the GlobalOptions_RePartNumber tab,
    /// one task per region. The method returns without waiting for them.
    /// </summary>
    private void SaveGlobalOptions()
    {
        _ = _logger.AddLog("正在配置全局参数", StatusType.Loading);
        string productPrefix = Prefix_RePartNumber_RePartNumber;
        string productSuffix = Suffix_RePartNumber_RePartNumber;
        string strBefore = OriginString_ReplaceString_RePartNumber;
        string strAfter = ReplacedString_ReplaceString_RePartNumber;
        string startStr = Prefix_AddString_RePartNumber;
        string endStr = Suffix_AddString_RePartNumber;


        bool isTrimSpace = IsTrimSpace;
        bool isClearChinese = IsClearChinese;
        bool isClearInvalid = IsClearInvalid;
        bool isEffectiveSet = IsProductEffective_RePartNumbe_RePartNumber;
        // Stored keys differ from property names: the shadow option is stored as
        // "ClearInstanceRePartNumber", the CGR option as "ClearCgrFileName", unit renaming as
        // "ClearUnitPartNumber" and the mother-folder option as "DontRedirectFilePath".
        bool isClearInstanceName = IsShadowEffective_GlobalOptions_RePartNumber;
        bool isClearCgrName = IsCgrEffective_GlobalOptions_RePartNumber;
        bool isClearUnitPartNumber = IsModifyUnitPartNumber;
        bool isChangeFileName = IsChangeFileName_GlobalOptions_RePartNumber;
        bool isChangeInstanceName = IsModifyInstanceName;
        bool isDeleteOldFileAfterSave = IsDeleteOldFile_GlobalOptions_RePartNumber;
        bool isDontRedirectFilePath = IsSaveInMotherPrdFolder_GlobalOptions_RePartNumber;


        Task? repartNumberConfigTask = Task.Run(() =>
        {
            #region ExecuteSaveConfig

            // Each task catches its own exceptions and logs a failure message, so one failing
            // group does not stop the others.
            try
            {
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "IsEffectiveSet"] = isEffectiveSet;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "ClearInstanceRePartNumber"] = isClearInstanceName;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "ClearCgrFileName"] = isClearCgrName;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "ClearUnitPartNumber"] = isClearUnitPartNumber;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "ChangeFileName"] = isChangeFileName;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "ChangeInstanceName"] = isChangeInstanceName;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "DeleteOldFileAfterSave"] = isDeleteOldFileAfterSave;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberConfigRegion, "DontRedirectFilePath"] = isDontRedirectFilePath;

            }
            catch (Exception e)
            {
                _logger.AddLog($"零件配置中参数设置失败！错误信息{e.Message}", StatusType.Fail);
            }
            #endregion
        });



        Task? productPrefixTask = Task.Run(() =>
        {
            #region ExecuteSaveProductPrefix

            try
            {
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberPrefixRegion, "Prefix"] = productPrefix;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberPrefixRegion, "Suffix"] = productSuffix;
            }
            catch (Exception e)
            {
                _logger.AddLog($"零件编号前后缀参数设置失败！错误信息{e.Message}", StatusType.Fail);
            }
            #endregion
        });

        Task? replaceStringTask = Task.Run(() =>
        {
            #region ExecuteSaveReplaceString

            try
            {
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberReplaceStringRegion, "OriginString"] = strBefore;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberReplaceStringRegion, "ReplacedString"] = strAfter;
            }
            catch (Exception e)
            {
                _logger.AddLog($"零件编号替换参数设置失败！错误信息{e.Message}", StatusType.Fail);
            }

            #endregion
        });

        Task? prefixSuffixStringTask = Task.Run(() =>
        {
            #region ExecuteSavePrefixSuffixString

            try
            {
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberAddStringRegion, "StartString"] = startStr;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberAddStringRegion, "EndString"] = endStr;
            }
            catch (Exception e)
            {
                _logger.AddLog($"零件编号前后缀增减参数设置失败！错误信息{e.Message}", StatusType.Fail);
            }
            #endregion
        });


        Task? cleanStringTask = Task.Run(() =>
        {
            #region

            try
            {
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberCleanStringRegion, "TrimSpaceEffective"] = isTrimSpace;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberCleanStringRegion, "ClearChineseEffective"] = isClearChinese;
                _tagSettingService[TabName.GlobalOptions_RePartNumber, RegionName.RePartNumberCleanStringRegion, "ClearInvalidEffective"] = isClearInvalid;
            }
            catch (Exception e)
            {
                _logger.AddLog($"零件编号清除字符参数设置失败！错误信息{e.Message}", StatusType.Fail);
            }
            #endregion
        });

        // These continuations run when their task ends in any state and are not awaited. The five
        // tasks run concurrently, so the success messages can appear in any order.
        if (repartNumberConfigTask != null) _ = repartNumberConfigTask.ContinueWith(_ => _logger.AddLog("零件编号修改配置写入成功", StatusType.Success));
        if (productPrefixTask != null) _ = productPrefixTask.ContinueWith(_ => _logger.AddLog("零件编号前后缀修改配置写入成功", StatusType.Success));
        if (replaceStringTask != null) _ = replaceStringTask.ContinueWith(_ => _logger.AddLog("零件编号字符串替换配置写入成功", StatusType.Success));
        if (prefixSuffixStringTask != null) _ = prefixSuffixStringTask.ContinueWith(_ => _logger.AddLog("零件编号字符串增减配置写入成功", StatusType.Success));
        if (cleanStringTask != null) _ = cleanStringTask.ContinueWith(_ => _logger.AddLog("零件编号字符串清除配置写入成功", StatusType.Success));
    }

    /// <summary>
    /// The creator is built from the current ProductInfoList before CATIA is touched. The
    /// description and source flags are true only for non-blank values. _app is replaced by a fresh
    /// CATIA handle with file alerts turned off before the asynchronous configuration starts.
    /// </summary>
    private void ApplyPartNumbersToCatia()
    {
        try
        {
            PartNumberCreator creatorTask = new PartNumberCreator(ProductInfoList);
            string description = RePartNumberConfigRegion.Description;
            bool getDescription = !string.IsNullOrWhiteSpace(description);
            string source = RePartNumberConfigRegion.Source;
            bool getSource = !string.IsNullOrWhiteSpace(source);
            string initWeight = RePartNumberConfigRegion.InitialWeight;
            _app = _catiaApp.GetCATIA();
            _app.DisplayFileAlerts = false;
            Task? catiaInitTask = _app.InitPNConfigAsync(description, getDescription, source, getSource, initWeight);

            // The continuation is scheduled on the synchronization context captured here, so
            // renumbering runs on the calling UI thread once configuration finishes. The method
            // returns before that, so the surrounding catch covers only the setup steps;
            // exceptions from SetNewPartNumber or SetRePartNumber are not caught by it.
            _ = catiaInitTask.ContinueWith(task =>
            {
                if (catiaInitTask.IsFaulted)
                {
                    _ = _logger.AddLog($"Catia修改配置失败。{catiaInitTask.Exception}", StatusType.Fail);
                }
                else
                {
                    // "NewPartNumber" selects new numbering; any other CreateMode, including null,
                    // renumbers.
                    if (CreateMode is "NewPartNumber")
                    {
                        creatorTask.SetNewPartNumber();
                    }
                    else
                    {
                        creatorTask.SetRePartNumber();
                    }
                    _ = _logger.AddLog("Catia配置修改成功。", StatusType.Success);
                    _ = _logger.AddLog("零件编码修改成功。", StatusType.Success);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        catch (Exception e)
        {
            _ = _logger.AddLog($"RePartNumberCatia修改配置失败。{e}", StatusType.Fail);
        }
    }
    /// <summary>
    /// Rebuilds ProductInfoList from the active document and its selection, then assigns start
    /// indices. It reads _app, so _app must already hold a CATIA handle, such as the one
    /// ApplyPartNumbersToCatia sets.
    /// </summary>
    private void GetTree()
    {
        _ = _logger.AddLog("正在获取部件树。", StatusType.Loading);

        _ = _logger.AddLog("正在清空部件树", StatusType.Loading);

        Document document = _app.ActiveDocument;


        string fileName = document.Name;
        GetTreeStatus = document.FullName;

        Product product1 = document.Product;

        switch (document.DocumentType)
        {
            case CatDocumentType.catProduct:
                {
                    _ = _logger.AddLog("正在添加根节点", StatusType.Success);
                    // The last seven characters of the reference document's name decide whether it
                    // is a part file. If so, an extra child node for that part file is added under
                    // the root, both pointing at the same file. Otherwise the root gets only its
                    // children.
                    if (product1.ReferenceProduct.Parent.Name.Substring(product1.ReferenceProduct.Parent.Name.Length - 7, 7) is "CATPart")
                    {
                        ProductInfoRePartNumberDTO productInfo1 = new ProductInfoRePartNumberDTO
                        {
                            ProductInfoInstancePath = product1.Name,
                            ReferenceProduct = product1.ReferenceProduct.Parent.FullName,
                            IsEffectiveRePartNumber = true,
                            CommercialName = product1.GetProductCommercialName(),
                            DraftingInfo = product1.GetProductDraftInfo()
                        };

                        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>
                        {
                            productInfo1
                        };
                        _ = _logger.AddLog("正在添加零件所在的部件", StatusType.Success);
                        ProductInfoRePartNumberDTO productInfo2 = new ProductInfoRePartNumberDTO
                        {
                            ProductInfoInstancePath = product1.ReferenceProduct.Parent.Name,
                            ReferenceProduct = product1.ReferenceProduct.Parent.FullName,
                            IsEffectiveRePartNumber = true,
                            CommercialName = product1.GetProductCommercialName(),
                            DraftingInfo = product1.GetProductDraftInfo()
                        };

                        productInfo1.Add(productInfo2);

                        // GetAllChildProducts fills the tree below the root. The callbacks flag
                        // nodes whose part number is "MfgPartTemplate" as MfgTemplate, and nodes
                        // that are "V6ConfigurationItem" with type "Optional" as Optional.
                        EffectiveResourcesService.GetAllChildProducts(product1, productInfo1,
                           item => item.ProductInfo.SetNodeType(item.ProductInfos.PartNumber is "MfgPartTemplate", NodeType.MfgTemplate),
                           item => item.ProductInfo.SetNodeType(item.ProductInfos.DefinitionOrEntity is "V6ConfigurationItem" && item.ProductInfos.NomenclatureOrType is "Optional", NodeType.Optional));
                    }
                    else
                    {
                        ProductInfoRePartNumberDTO productInfo1 = new ProductInfoRePartNumberDTO
                        {
                            ProductInfoInstancePath = product1.Name,
                            ReferenceProduct = product1.ReferenceProduct.Parent.FullName,
                            IsEffectiveRePartNumber = true,
                            CommercialName = product1.GetProductCommercialName(),
                            DraftingInfo = product1.GetProductDraftInfo()
                        };

                        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>
                        {
                            productInfo1
                        };

                        EffectiveResourcesService.GetAllChildProducts(product1, productInfo1,
                           item => item.ProductInfo.SetNodeType(item.ProductInfos.PartNumber is "MfgPartTemplate", NodeType.MfgTemplate),
                           item => item.ProductInfo.SetNodeType(item.ProductInfos.DefinitionOrEntity is "V6ConfigurationItem" && item.ProductInfos.NomenclatureOrType is "Optional", NodeType.Optional));

                    }
                    break;
                }

            case CatDocumentType.catPart:
                {
                    // In a part document a root node is built only when exactly one item is
                    // selected. Otherwise the existing list is cleared in place rather than
                    // replaced.
                    if (_app.ActiveDocument.Selection.Count is 1)
                    {
                        _ = _logger.AddLog("正在添加根节点", StatusType.Success);
                        ProductInfoRePartNumberDTO productInfo1 = new ProductInfoRePartNumberDTO
                        {
                            ProductInfoInstancePath = product1.Name,
                            ReferenceProduct = product1.ReferenceProduct.Parent.FullName,
                            IsEffectiveRePartNumber = true,
                            CommercialName = product1.GetProductCommercialName(),
                            DraftingInfo = product1.GetProductDraftInfo()
                        };

                        ProductInfoList = new ObservableCollection<ProductInfoRePartNumberDTO>
                        {
                            productInfo1
                        };
                    }
                    else
                    {
                        ProductInfoList.Clear();
                    }

                    break;
                }

            // Any other document type logs a failure, stops the button animation and returns
            // before indices or selection are touched.
            default:
                {
                    _ = _logger.AddLog("当前不是装配体。", StatusType.Fail);
                    IsGetTreeBtnAnimate = false;
                    return;
                }
        }
        // Selected nodes are added only for product documents; a selection in a part document only
        // logs a warning.
        switch (_app.ActiveDocument.Selection.Count)
        {
            case > 0 when document.DocumentType == CatDocumentType.catProduct:
                {
                    Selection selected = _app.ActiveDocument.Selection;
                    // CATIA collections are 1-based, so Item is called with 1..Count. Both
                    // sequences are lazy and are read from CATIA again at every ToList call in the
                    // loop.
                    var eachSelect = Enumerable.Range(1, selected.Count).Select(selected.Item);
                    var eachReference = eachSelect.Select(a => a.Value as Reference);

                    _ = _logger.AddLog("正在添加选中的节点", StatusType.Success);
                    // Range(1, Count - 1) yields 1..Count-1, used as 0-based list indices, so the
                    // first selected item is left out. With three items selected, x takes 1 and 2,
                    // the second and third.
                    IEnumerable<int> range = Enumerable.Range(1, _app.ActiveDocument.Selection.Count - 1);
                    foreach (int x in range)
                    {
                        string name = string.Empty;
                        // Only selections whose reference name ends in "CATPart" become nodes;
                        // others add nothing.
                        if (eachReference.ToList()[x]?.Name.Substring(eachReference.ToList()[x].Name.Length - 7, 7) == "CATPart")
                        {
                            dynamic selection = eachSelect.ToList()[x];
                            // Climbs the late-bound Parent chain until the parent's FullName
                            // contains "CATProduct", prepending each name, so the path reads
                            // outermost first. A first step giving "/B" and a second giving "/A"
                            // yield "/A/B", which is appended to the root name.
                            while (!selection.Parent.FullName.Contains("CATProduct"))
                            {
                                selection = selection.Parent;
                                name = "/" + selection.Name + name;
                            }

                            ProductInfoRePartNumberDTO productInfo1 = new ProductInfoRePartNumberDTO
                            {
                                ProductInfoInstancePath = product1.Name + name,
                                ReferenceProduct = eachSelect.ToList()[x].Parent.FullName,
                                IsEffectiveRePartNumber = true,
                                CommercialName = product1.GetProductCommercialName(),
                                DraftingInfo = product1.GetProductDraftInfo()
                            };

                            ProductInfoList.Add(productInfo1);
                        }

                    }

                    // This deferred sequence pairs each node's path with GetAllChildPrdName and is
                    // recomputed at every use, so it includes nodes added by earlier passes of the
                    // loop below.
                    var allPathAndALl = ProductInfoList.Select(a => (firstPath: a.ProductInfoInstancePath, allName: GetAllChildPrdName(a, string.Empty)));
                    // ToList takes a snapshot because new parent nodes are added to
                    // ProductInfoList inside the loop, and changing an ObservableCollection while
                    // enumerating it throws. Nodes added here are not visited by this loop, so
                    // their own parents are not resolved. A root (a path with no '/') has no
                    // parent to look for.
                    foreach (ProductInfoRePartNumberDTO productInfoList in ProductInfoList.Where(a => !a.IsVisited && a.ProductInfoInstancePath.Contains('/')).ToList())
                    {
                        // The parent path is everything before the last '/', e.g. "Root/Sub/Part1"
                        // gives "Root/Sub".
                        string parentName = productInfoList.ProductInfoInstancePath[..productInfoList.ProductInfoInstancePath.LastIndexOf('/')];
                        // An exact path match attaches the node to that parent and marks the
                        // parent IsVisited. The snapshot for this loop is already taken, so the
                        // flag does not change which nodes the loop visits.
                        ProductInfoRePartNumberDTO allPathName = ProductInfoList.FirstOrDefault(a => a.ProductInfoInstancePath == parentName);
                        switch (allPathName)
                        {
                            case not null:
                                allPathName.Add(productInfoList);
                                allPathName.IsVisited = true;
                                break;
                            default:
                                {
                                    string replaceName = parentName;
                                    // Without an exact match, replaceName becomes the first listed
                                    // path that contains the parent path, or stays the parent
                                    // path. It is used only by the null branch below.
                                    foreach ((string firstPath, string allName) in allPathAndALl.Where(a => a.firstPath.Contains(replaceName)))
                                    {
                                        replaceName = firstPath;
                                        break;
                                    }

                                    switch (parentName)
                                    {
                                        case null:
                                            {
                                                ProductInfoRePartNumberDTO newProduceRoot = new ProductInfoRePartNumberDTO
                                                {
                                                    ProductInfoInstancePath = replaceName,
                                                    ReferenceProduct = Path.Combine(fileName.Replace(fileName, null),
                                                       product1.ReferenceProduct.Parent.Name),
                                                    IsEffectiveRePartNumber = true

                                                };
                                                newProduceRoot.Add(productInfoList);
                                                ProductInfoList.Add(newProduceRoot);
                                                break;
                                            }
                                        default:
                                            {
                                                // A missing parent is created as a new top-level
                                                // entry holding the node. fileName.Replace(fileName,
                                                // null) reduces to an empty string, so Path.Combine
                                                // returns just the root reference document's name
                                                // with no folder.
                                                ProductInfoRePartNumberDTO productInfo1 = new ProductInfoRePartNumberDTO
                                                {
                                                    ProductInfoInstancePath = parentName,
                                                    ReferenceProduct = Path.Combine(fileName.Replace(fileName, null),
                                                      product1.ReferenceProduct.Parent.Name),
                                                    IsEffectiveRePartNumber = true

                                                };

                                                productInfo1.Add(productInfoList);
                                                ProductInfoList.Add(productInfo1);
                                                break;
                                            }
                                    }

                                    break;
                                }
                        }
                    }
                    break;
                }
            case > 0 when document.DocumentType == CatDocumentType.catPart:
                _ = _logger.AddLog("当前为零件根节点！", StatusType.Warn);
                break;
            default:
                _ = _logger.AddLog("选择的节点为第一个节点", StatusType.Warn);
                break;
        }

        if (IsJumpNumber)
        {
            // With jump numbering, each root's InitialIndex is (index * 10 + ReadMaxLayer) * 100.
            // With ReadMaxLayer 2 the roots get 200, 1200, 2200 and so on. Otherwise every root
            // restarts at 10.
            foreach ((int newPartNumber, ProductInfoRePartNumberDTO productInfoRePartNumber) in ProductInfoList.Select((item, index) =>
                (index * 10 + ReadMaxLayer, item)))
            {
                productInfoRePartNumber.InitialIndex = newPartNumber * 100;
            }

            if (ProductInfoList.Count > 0)
            {
                _ = _logger.AddLog($"首个零件编号为: {ProductInfoList[0].InitialIndex}", StatusType.Success);
            }
        }
        else
        {
            _ = _logger.AddLog("重启编码", StatusType.Success);
            foreach (ProductInfoRePartNumberDTO productInfoRePartNumber in ProductInfoList)
            {
                productInfoRePartNumber.InitialIndex = 10;
            }
        }
        // The selection is cleared so no node from the previous tree stays selected.
        SelectedProductInfoRePartNumber = null;

        // Unit mode is entered only when the list has nodes and the document type is Unit; an
        // empty list always leaves IsNotUnitMode true.
        switch (ProductInfoList.Count)
        {
            case > 0 when document.GetProductDocumentType() is ProductType.Unit:
                IsNotUnitMode = false;
                break;
            default:
                IsNotUnitMode = true;
                break;
        }
        _ = _logger.AddLog("获取当前部件树成功。", StatusType.Success);
        IsGetTreeBtnAnimate = false;
        return;
    }
    /// <summary>
    /// Each of the three header methods ignores its list and yields exactly one column header, the
    /// same text in all three.
    /// </summary>
    internal static IEnumerable<string> GetPartNumberHeaders(ObservableCollection<ProductInfoRePartNumberDTO> _)
    {

        yield return "PartNumber_新件编号";
    }
    internal static IEnumerable<string> GetNewPartNumberHeaders(ObservableCollection<ProductInfoRePartNumberDTO> _)
    {

        yield return "PartNumber_新件编号";
    }
    internal static IEnumerable<string> GetRenamedPartNumberHeaders(ObservableCollection<ProductInfoRePartNumberDTO> _)
    {

        yield return "PartNumber_新件编号";
    }
    /// <summary>
    /// Null input yields null. Keywords come from splitting the config on ';' and are compared by
    /// equality, not substring. They are checked against CollectionPrdName plus the node's
    /// commercial name, drafting info or both, depending on which flag is on. &amp;&amp; binds
    /// tighter than ||, so each flag guards only its own test.
    /// </summary>
    private string GetNoNewFolderKeyword(ProductInfoRePartNumberDTO productInfo)
    {
        if (productInfo is null) return default;
        // On a hit the result is the first CollectionPrdName entry that is a keyword; otherwise it
        // is an empty string. Example: keywords "STD;LIB", the commercial-name flag on,
        // CommercialName "STD", and no product name among the keywords. The test hits, but
        // FirstOrDefault finds nothing, so the result is null.
        return SaveTreeConfigRegion.CommercialNameOrDraftingInfoIsKeyWordForNoHaveNewFolder &&
                SaveTreeConfigRegion.NoNewFolderKeywordsConfig.Split(';').Any(CollectionPrdName.Concat(new[] { productInfo.CommercialName, productInfo.DraftingInfo }).Contains) ||
                SaveTreeConfigRegion.CommercialNameIsKeyWordForNoHaveNewFolder &&
                SaveTreeConfigRegion.NoNewFolderKeywordsConfig.Split(';').Any(CollectionPrdName.Concat(new[] { productInfo.CommercialName }).Contains) ||
                SaveTreeConfigRegion.DraftingInfoIsKeyWordForNoHaveNewFolder &&
                SaveTreeConfigRegion.NoNewFolderKeywordsConfig.Split(';').Any(CollectionPrdName.Concat(new[] { productInfo.DraftingInfo }).Contains)
                ? CollectionPrdName.FirstOrDefault(SaveTreeConfigRegion.NoNewFolderKeywordsConfig.Split(';').Contains)
                : string.Empty;
    }

    /// <summary>
    /// Returns the parent product names for the path up to its last '/'. A null path gives null.
    /// The path must contain '/', since LastIndexOf would otherwise return -1 and the range ..-1
    /// throws.
    /// </summary>
    private string GetParentPrdNames(ProductInfoRePartNumberDTO productInfo)
    {
        return productInfo.ProductInfoInstancePath is null ? default : GetAllParentPrdName(productInfo.ProductInfoInstancePath[..productInfo.ProductInfoInstancePath.LastIndexOf('/')]);
    }

    /// <summary>
    /// With saving to a sub path enabled, a blank destination stops with a notice before anything
    /// changes. Otherwise WeightIndex is set to 0, 10, 20 and so on by list position before the
    /// user confirms, so it stays set even if the user cancels.
    /// </summary>
    private void SaveProjectAfterModification()
    {
        switch (RePartNumberConfigRegion.IsSaveProJectToSubPath)
        {
            case true when string.IsNullOrWhiteSpace(RePartNumberConfigRegion.SaveProjectToDestinationFolder):
                _ = _uiService.ShowMessageAsync("请正确设置重编号后保存的目标路径。", "提示");
                return;
            default:
                ClickAnimate("SaveProjectAfterModificationPartNumberAsync");

                foreach ((int i, _) in ProductInfoList.Select((item, index) => (index, item)))
                {
                    ProductInfoList[i].WeightIndex = i * 10;
                }

                Message message = new Message("确定修改吗?", _regionManager, "MainShellRegion", this, true, "提示");
                // .Result reads the dialog's outcome; anything but OK ends here without counting.
                if (_dialogService.ShowDialog("MessageView", message, null).Result != ButtonResult.OK) return;

                // Each line from _fromCatiaCollection is searched for a quoted name ending in
                // digits, two word characters, a hyphen and five digits. A line containing
                // "AB12cd-12345" in double quotes gives AB12cd-12345. Lines without a match give
                // an empty value and are dropped.
                IEnumerable<string> nameList = _fromCatiaCollection.FromProductInfoCatiaToList().Select(
                        a => Regex.Match(a, @"""(?<data>.*?(\d+\w{2})-\d{5})""").Groups["data"].Value)
                    .Where(a => !string.IsNullOrEmpty(a));

                // Counts occurrences in row in parallel: a new name starts at 1 and each repeat
                // adds 1. row is not cleared here, so counts add to whatever it already holds.
                _ = Parallel.ForEach(nameList, tmp =>
                {
                    _ = row.AddOrUpdate(tmp, 1, (k, v) => v + 1);
                });

                return;
        }
    }
}
