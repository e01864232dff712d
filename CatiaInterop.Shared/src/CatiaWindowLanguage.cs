namespace CatiaInterop.Shared;

/// <summary>
/// The language of the CATIA window title that matched; Unknown for no match.
/// </summary>
public enum CatiaWindowLanguage
{
    Unknown,
    Chinese,
    English
}
