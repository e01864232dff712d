using System.Collections.Generic;
using Prism.Mvvm;

namespace CatiaAider.Modules.BoltInsertModule.ViewModels;

/// <summary>
/// The options of one bolt/shim run, copied from the page's view model (BoltInsertViewModel.ReadBoltInformation)
/// and read by the insert engine; the hole check shows the part being worked on in PartNo/PartId.
/// </summary>
public class BoltInsertSettingViewModel : BindableBase
{
    private string partNo;
    private string partId;

    public string AuthorBoltLibraryFilePath { get; set; }
    public string AuthorShimLibraryFilePath { get; set; }
    public string AuthorNutWasherLibraryFilePath { get; set; }
    public string UserBoltLibraryFilePath { get; set; }
    public string UserNewBoltLibraryFilePath { get; set; }
    public string UserShimLibraryFilePath { get; set; }
    public string UserNutLibraryFilePath { get; set; }

    /// <summary>The bolt library the run uses (classic author library or the user's new one).</summary>
    public string BoltLibraryFilePath { get; set; }
    public string ShimLibraryFilePath { get; set; }
    public string NutWasherLibraryFilePath { get; set; }

    /// <summary>The flat washers come from the nut/washer library.</summary>
    public string FlatWasherLibraryFilePath => NutWasherLibraryFilePath;

    public string BoltInsertNodeSuffix { get; set; }
    public string ShimInsertNodeSuffix { get; set; }
    public string ShimHoleDistance { get; set; }
    public string ForcePinHoleDiameters { get; set; }
    public string TheBoltSavePath { get; set; }
    public string TheShimSavePath { get; set; }

    public bool IsThreadHolePlus5mm { get; set; }
    public bool WaistHoleAnimate { get; set; }
    public bool IsInsertBoltToRootNode { get; set; }
    public bool IsInsertShimToRootNode { get; set; }
    public bool IsContinued { get; set; }
    public bool IsUseClassicBoltLib { get; set; }
    public bool IsInsertUserBolt { get; set; }
    public bool IsInsertUserBoltHead { get; set; }
    public bool IsInsertPin { get; set; }
    public bool IsInsertUserShim { get; set; }
    public bool IsCounterboredSocketWithoutWahser { get; set; }
    public bool IsInsertShim { get; set; }
    public bool IsOnlyInsertShim { get; set; }
    public bool IsCopyShimChildrenToTarget { get; set; }
    public bool IsIgnoreHiddenOnFaceSearch { get; set; }
    public bool IsUserSelectCounterbored { get; set; }
    public bool IsInsertNut { get; set; }
    public bool IsInsertSpringWasher { get; set; }
    public bool IsInsertFlatWasher { get; set; }
    public bool IsReverseStudNutMounting { get; set; }
    public bool IsSocketFirst { get; set; }
    public bool IsUseNewNutWasherLib { get; set; }

    public double ThePairThreadDepthInSelectHoleAndPlane { get; set; }

    /// <summary>How deep the bolt screws into the thread, in bolt diameters.</summary>
    public double ThreadHoleDepth { get; set; }
    public double MiniDistanceOfHoleAndThreadHole { get; set; }
    public double ShimWidthByUserInput { get; set; }
    public List<float> DistanceOfShimHoleList { get; set; }

    public string PartNo { get => partNo; set => SetProperty(ref partNo, value); }
    public string PartId { get => partId; set => SetProperty(ref partId, value); }
}
