/*
 * Holds one row of a tree save result: the part number, node type and original path, a
 * SaveTreeStatus kind beside a separate status text, and the reason for that status.
 */
namespace CatiaAider.Modules.RePartNumberModule.Models;

/// <summary>
/// 用于在保存结果窗口中展示更清晰的保存结果，并支持按状态着色。
/// </summary>
public class SaveTreeResultItem
{
    public string PartNumber
    {
        get;
        set;
    }

    public string NodeType
    {
        get;
        set;
    }

    public string OriginalPath
    {
        get;
        set;
    }

    public SaveTreeStatus StatusKind
    {
        get;
        set;
    }

    public string Status
    {
        get;
        set;
    }

    public string Reason
    {
        get;
        set;
    }
}
