using System.Runtime.CompilerServices;
using Prism.Mvvm;

namespace CatiaAider.Modules.RePartNumberModule.Models;

public class ReSortModel
{
    /// <summary>
    /// MemberwiseClone copies every field; all are strings or ints, so the copy shares nothing
    /// mutable.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }

    public string Content
    {
        get;
        set;
    }

    public string HiddenContent
    {
        get;
        set;
    }

    public int InitialRowNumber
    {
        get;
        set;
    }

    public int TargetRowNumber
    {
        get;
        set;
    }
}
