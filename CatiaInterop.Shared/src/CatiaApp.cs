namespace CatiaInterop.Shared;

using CatiaInterop.Shared.Connection;

/// <summary>
/// The connected CATIA, for code that imports it statically.
/// </summary>
public static class CatiaApp
{
    public static INFITF.Application? Application => Catia.Instance.App;
}
