/*
 * Runs when the assembly loads, touching the early resolver so its static setup happens before the
 * module's other code.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using global::CatiaAider.EarlyInterop;

namespace CatiaInteropStartup
{
    internal static class CatiaInteropBootstrapper
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            // Only the access matters; the value is discarded.
            _ = EarlyCatiaInteropResolver.BootstrapMarker;
        }
    }
}
