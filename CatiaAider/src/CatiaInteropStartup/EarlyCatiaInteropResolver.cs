namespace CatiaAider.EarlyInterop;

/// <summary>
/// Touched by the exe's module initializer before any CATIA interop library is needed. The CATIA
/// type libraries are built with the program (stubs/Catia here; the real interop assemblies beside
/// the program with CATIA), so there is nothing to resolve early: touching the marker does nothing
/// else, wherever the assembly is loaded (a test host too).
/// </summary>
internal static class EarlyCatiaInteropResolver
{
    internal static readonly object BootstrapMarker = new();
}
