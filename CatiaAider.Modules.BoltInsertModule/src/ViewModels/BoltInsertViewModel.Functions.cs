/*
 * Fills the shared Settings object with library file paths and with the insertion options held by
 * the view model, and looks up the user's nut and washer library through a feature index.
 * ReadBoltInformation first settles each author library path, keeping a file that exists and
 * otherwise building a default name. It then derives the user shim and nut paths from the working
 * folder and copies the options across. The lookup helper is used by the match check, by
 * ReadBoltInformation and by the standard insert run, so all of them read the same index entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Xaml.Models;
using CatiaAider.Shared.Helpers;
using CatiaAider.Modules.BoltInsertModule.Service;
using CatiaInterop.Shared.Helpers;
using INFITF;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels;
/// <summary>
/// 螺栓快速安装ViewModel
/// </summary>
public partial class BoltInsertViewModel
{
    /// <summary>
    /// 先设定好关联安装参数
    /// </summary>
    public void ReadBoltInformation()
    {
        // A library file picked on the settings page stays the one the run uses; the hidden-key
        // paths below only stand in where none was picked.
        // The placeholder is split across literals, but "{" + "0}" still forms {0}. The third
        // argument is empty, so the name ends in "201V".
        this.Settings.AuthorBoltLibraryFilePath = File.Exists(this.Settings.AuthorBoltLibraryFilePath) ? this.Settings.AuthorBoltLibraryFilePath : string.Format(CaaDebugger.global_7[3] + "LEXIKON_Norm_{" + "0}{1}{2}",
            new object[]
            {
                "201",
                "V",
                string.Empty
            });

        // Strips leading and trailing U+0001 and space characters, whichever branch above supplied
        // the path.
        this.Settings.AuthorBoltLibraryFilePath = this.Settings.AuthorBoltLibraryFilePath.Trim(new char[]
        {
            '\u0001', ' '
        });

        // Same keep-or-build rule as the bolt library. The fallback fills the placeholders with
        // 201, V and a suffix ending in a space, which the trim further down removes.
        this.Settings.AuthorShimLibraryFilePath = File.Exists(this.Settings.AuthorShimLibraryFilePath) ? this.Settings.AuthorShimLibraryFilePath : string.Format(CaaDebugger.global_7[3] + "LEXIKON_Norm_{0}{" + "1}{2}",
            new object[]
            {
                "201",
                "V",
                "LS "
            });

        string nutWasherLibraryPath;
        // On failure the out value is the dictionary default, null, and the method goes on.
        // string.Concat below treats null as empty, so the folder path is then built without that
        // segment.
        if (this.TryGetUserNutWasherLibraryPath(out nutWasherLibraryPath) == false)
        {
            this._logger.Warn(CaaDebugger.global_7[4]);
            XXhuPi2IR6elewB7hY.YNuukVYmcVM(nutWasherLibraryPath);
        }

        string normLibraryFolder = string.Concat(new string[]
        {
            CaaDebugger.global_7[2],
            nutWasherLibraryPath,
            "/L",
            string.Format("{0}{1}{2}",
                new object[]
                {
                    "EXIKON",
                    "_Norm_",
                    "2018V"
                })
        });

        // A missing folder is logged and passed on, but the method does not stop here.
        if (!Directory.Exists(normLibraryFolder))
        {
            this._logger.Error(CaaDebugger.global_7[6] + normLibraryFolder + CaaDebugger.global_7[0]);
            XXhuPi2IR6elewB7hY.YNuukVYmcVM1(normLibraryFolder);
        }

        string exeFolder = Directory.GetCurrentDirectory();
        // This first Format only joins its pieces, so the placeholders inside the third piece
        // survive into the template, which is rooted at the process working directory.
        string userShimLibraryTemplate = Path.Combine(exeFolder, string.Format("{0}{1}{2}{3}{4}",
            CaaDebugger.global_7[3],
            "LEXIKON_Norm",
            "_{0}{1}{2}",
            "BOTTOM",
            string.Empty));

        // Fills the surviving placeholders with 201, V and LS. The shim path choice below reads
        // this value before the later copy of the view model's own UserShimLibraryFilePath
        // replaces it.
        this.Settings.UserShimLibraryFilePath = string.Format(userShimLibraryTemplate,
            new object[]
            {
                "201",
                "V",
                "LS"
            });

        this.Settings.AuthorShimLibraryFilePath = this.Settings.AuthorShimLibraryFilePath.Trim(new char[]
        {
            ' '
        });

        this.Settings.UserShimLibraryFilePath = this.Settings.UserShimLibraryFilePath.Trim(new char[]
        {
            ' '
        });

        // An unpicked classic user library leaves this null. The value is replaced again further
        // down.
        this.Settings.BoltLibraryFilePath = UserBoltLibraryFilePath?.Trim(new char[]
        {
            ' '
        });

        // FirstOrDefault yields null when no CAA version is listed, and string.Format writes a
        // null argument as empty, so the name then ends in the 34_ piece.
        this.Settings.AuthorNutWasherLibraryFilePath = File.Exists(this.Settings.AuthorNutWasherLibraryFilePath) ? this.Settings.AuthorNutWasherLibraryFilePath : string.Format(CaaDebugger.global_7[5] + "LEXIKON_Param_{0}{1}{2}{3}",
            new object[]
            {
                "201",
                "V",
                "34_",
                CaaAvailableVersions.FirstOrDefault()
            });

        this.Settings.AuthorNutWasherLibraryFilePath = this.Settings.AuthorNutWasherLibraryFilePath.Trim(new char[]
        {
            ' '
        });

        // Placed in the UserResource folder under the working directory. It uses the first listed
        // CAA version, or nothing when the list is empty.
        this.Settings.UserNutLibraryFilePath = Path.Combine(exeFolder, "UserResource", string.Format("{0}{1}{2}{3}",
        new object[]
        {
            "LEXIKON_Param_",
            "{0}{1}LS",
            "_",
            CaaAvailableVersions.FirstOrDefault()
        }));

        this.Settings.UserNutLibraryFilePath = this.Settings.UserNutLibraryFilePath.Trim(new char[]
        {
            ' '
        });

        // Replaces the earlier trimmed value. Classic mode takes the author library and otherwise
        // the user's new-style library is used, since IsUseClassicBoltLib is the negation of
        // IsUseNewBoltLib.
        this.Settings.BoltLibraryFilePath = (this.IsUseClassicBoltLib ? this.Settings.AuthorBoltLibraryFilePath : this.UserNewBoltLibraryFilePath);
        this.Settings.ShimLibraryFilePath = (this.IsUserShimSaveAsOtherFolder ? this.Settings.UserShimLibraryFilePath : this.Settings.AuthorShimLibraryFilePath);
        // From here on, the view model's options are copied one by one, so Settings holds a
        // snapshot of the current UI state.
        this.Settings.ThePairThreadDepthInSelectHoleAndPlane = this.ThePairThreadDepthInSelectHoleAndPlane;
        this.Settings.IsThreadHolePlus5mm = this.IsThreadHolePlus5mm;
        this.Settings.WaistHoleAnimate = this.WaistHoleAnimate;
        this.Settings.IsInsertBoltToRootNode = this.IsInsertBoltToRootNode;
        this.Settings.BoltInsertNodeSuffix = this.BoltInsertNodeSuffix;
        this.Settings.IsInsertShimToRootNode = this.IsInsertShimToRootNode;
        this.Settings.ShimInsertNodeSuffix = this.ShimInsertNodeSuffix;
        this.Settings.IsContinued = this.IsContinued;
        this.Settings.ShimHoleDistance = this.ShimHoleDistance;
        this.Settings.ForcePinHoleDiameters = this.ForcePinHoleDiameters;
        this.Settings.IsUseClassicBoltLib = this.IsUseClassicBoltLib;
        this.Settings.IsInsertUserBolt = this.IsInsertUserBolt;
        this.Settings.IsInsertUserBoltHead = this.IsInsertUserBoltHead;
        this.Settings.IsInsertPin = this.IsInsertPin;
        this.Settings.IsInsertUserShim = this.IsInsertUserShim;
        this.Settings.IsCounterboredSocketWithoutWahser = this.IsCounterboredSocketWithoutWahser;
        this.Settings.IsInsertShim = this.IsInsertShim;
        this.Settings.IsOnlyInsertShim = this.IsOnlyInsertShim;
        this.Settings.IsCopyShimChildrenToTarget = this.IsCopyShimChildrenToTarget;
        this.Settings.IsIgnoreHiddenOnFaceSearch = this.IsIgnoreHiddenOnFaceSearch;
        this.Settings.MiniDistanceOfHoleAndThreadHole = this.MiniDistanceOfHoleAndThreadHole;
        this.Settings.IsUserSelectCounterbored = this.IsUserSelectCounterbored;
        this.Settings.DistanceOfShimHoleList = this.DistanceOfShimHoleList;
        this.Settings.ShimWidthByUserInput = this.ShimWidthByUserInput;
        this.Settings.TheBoltSavePath = this.TheBoltSavePath;
        this.Settings.TheShimSavePath = this.TheShimSavePath;
        this.Settings.UserBoltLibraryFilePath = this.UserBoltLibraryFilePath;
        this.Settings.UserShimLibraryFilePath = this.UserShimLibraryFilePath;
        this.Settings.NutWasherLibraryFilePath = this.NutWasherLibraryFilePath;
        this.Settings.UserNewBoltLibraryFilePath = this.UserNewBoltLibraryFilePath;
        // The pair thread depth is stored twice, under its own name and as ThreadHoleDepth.
        this.Settings.ThreadHoleDepth = this.ThePairThreadDepthInSelectHoleAndPlane;
        this.Settings.IsInsertNut = this.IsInsertNut;
        this.Settings.IsInsertSpringWasher = this.IsInsertSpringWasher;
        this.Settings.IsInsertFlatWasher = this.IsInsertFlatWasher;
        this.Settings.IsReverseStudNutMounting = this.IsReverseStudNutMounting;
        this.Settings.IsSocketFirst = this.IsSocketFirst;
        // This is an ordinal, case-sensitive comparison with the user nut path built above, so a
        // path that differs only in case or separators counts as a different library.
        this.Settings.IsUseNewNutWasherLib = (this.Settings.FlatWasherLibraryFilePath == this.Settings.UserNutLibraryFilePath);
        // Must follow the flag above, because that flag decides whether the -New suffix is
        // appended when the author file is absent.
        this.Settings.AuthorNutWasherLibraryFilePath = File.Exists(this.Settings.AuthorNutWasherLibraryFilePath) ? this.Settings.AuthorNutWasherLibraryFilePath : string.Concat(new string[]
        {
            CaaDebugger.global_7[5],
            "CatiaProxy.Catia.NEXT.L",
            "ibrary.ShowFeatu",
            "re",
            "L",
            "ib",
            "rary",
            (!this.Settings.IsUseNewNutWasherLib) ? null : "-New"
        });
    }

    /// <summary>
    /// Compares the looked-up user library path with libraryPath, first as stored and then as a
    /// full path, and returns true on either match. If neither matches, a false HqWt0rSVBvG result
    /// gives false. Otherwise the stored path is passed through pxu77mqYrY and compared again.
    /// </summary>
    private bool IsNutWasherLibraryMatched(string libraryPath, Document document)
    {
        string filename;
        if (this.TryGetUserNutWasherLibraryPath(out filename))
        {
            if (filename == libraryPath)
            {
                XXhuPi2IR6elewB7hY.YNuukVYmcVM(libraryPath);
                return true;
            }

            string fullPath = Path.GetFullPath(filename);
            if (fullPath == libraryPath)
            {
                XXhuPi2IR6elewB7hY.YNuukVYmcVM(libraryPath);
                return true;
            }
        }

        if (this.HqWt0rSVBvG() == false)
        {
            XXhuPi2IR6elewB7hY.YNuukVYmcVM(libraryPath);
            return false;
        }

        filename = XXhuPi2IR6elewB7hY.pxu77mqYrY(filename);
        XXhuPi2IR6elewB7hY.grK7OxZjKM2((filename == libraryPath).ToString());
        XXhuPi2IR6elewB7hY.YNuukVYmcVM(libraryPath);
        XXhuPi2IR6elewB7hY.YNuukVYmcVM(filename);
        return filename == libraryPath;
    }

    /// <summary>
    /// Sends a one-entry key collection, joined from two global_8 entries, to
    /// CaaMainModel.VvFPeob8pTGLcrFgG5. The result is read as a string dictionary under
    /// global_8[5], and the method returns false when that entry is absent.
    /// </summary>
    private bool TryGetUserNutWasherLibraryPath(out string libraryPath)
    {
        StringCollection stringCollection = new StringCollection();
        string featureKey = $"{CaaDebugger.global_8[3]}{CaaDebugger.global_8[1]}";
        stringCollection.Add(featureKey);
        var featureIndex = CaaMainModel.VvFPeob8pTGLcrFgG5(stringCollection) as IDictionary<string, string>;
        return featureIndex.TryGetValue(CaaDebugger.global_8[5], out libraryPath);
    }

    /// <summary>
    /// The hidden-face flag comes from the passed view model, not from this instance, while
    /// sub-product recursion follows the stored settings.
    /// </summary>
    private List<HoleInfo> GetHoleInfos(Product product, BoltInsertViewModel viewModel)
    {
        return BoltInsertAndShim.FindHoles(product,
            viewModel.IsIgnoreHiddenOnFaceSearch,
            IncludeSubProductRecusionEnum.GetFromSettings);
    }
}
