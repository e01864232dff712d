namespace CatiaAider.Modules.RePartNumberModule.Models;

/// <summary>Kind of a log line of the renumbering.</summary>
public enum StatusType
{
    Loading,
    Success,
    Warn,
    Fail
}

/// <summary>Tabs of the renumbering settings.</summary>
public enum TabName
{
    GlobalOptions_RePartNumber
}

/// <summary>Groups of keys within a settings tab.</summary>
public enum RegionName
{
    RePartNumberConfigRegion,
    RePartNumberPrefixRegion,
    RePartNumberReplaceStringRegion,
    RePartNumberAddStringRegion,
    RePartNumberCleanStringRegion
}

/// <summary>What an open CATIA document is, by its file type.</summary>
public enum CatDocumentType
{
    catPart,
    catProduct,
    catOther
}

/// <summary>What the product of a document is: a part, an assembly, or a unit (an assembly of parts only).</summary>
public enum ProductType
{
    Part,
    Assembly,
    Unit
}

/// <summary>How a row of the save result ended; the result window colours rows by it.</summary>
public enum SaveTreeStatus
{
    Info,
    Failed
}

/// <summary>Properties read from a CATIA product while the tree is read.</summary>
public record ProductInfoCatia(string PartNumber, string DefinitionOrEntity, string NomenclatureOrType);

/// <summary>A node just read, with what CATIA says of its product.</summary>
public record ProductInfoItem(System.Windows.Xaml.Models.Demo.ProductInfoRePartNumberDTO ProductInfo, ProductInfoCatia ProductInfos);

/// <summary>Settings of the renumbering run and of saving the project after it.</summary>
public class RePartNumberConfig
{
    public string Description { get; set; }
    public string Source { get; set; }
    public string InitialWeight { get; set; }
    public bool IsSaveProJectToSubPath { get; set; }
    public string SaveProjectToDestinationFolder { get; set; }
}

/// <summary>Settings of saving by tree: which keywords keep a node out of a folder of its own.</summary>
public class SaveTreeConfig
{
    public bool CommercialNameOrDraftingInfoIsKeyWordForNoHaveNewFolder { get; set; }
    public bool CommercialNameIsKeyWordForNoHaveNewFolder { get; set; }
    public bool DraftingInfoIsKeyWordForNoHaveNewFolder { get; set; }
    public string NoNewFolderKeywordsConfig { get; set; } = string.Empty;
}

/// <summary>What a message dialog shows, and where it was asked from.</summary>
public class Message
{
    public Message(string content, Prism.Regions.IRegionManager regionManager, string regionName, object owner, bool isShowCancel, string title)
    {
        Content = content;
        RegionManager = regionManager;
        RegionName = regionName;
        Owner = owner;
        IsShowCancel = isShowCancel;
        Title = title;
    }

    public string Content { get; }
    public Prism.Regions.IRegionManager RegionManager { get; }
    public string RegionName { get; }
    public object Owner { get; }
    public bool IsShowCancel { get; }
    public string Title { get; }
}
