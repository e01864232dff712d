namespace CatiaInterop.Shared.CatiaInvokers;

/// <summary>
/// Calls into CATIA made for the modules; its members come with their callers.
/// </summary>
public static class InvokeCatiaHelper
{
}
