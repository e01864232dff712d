/*
 * Exposes four instance methods that each return text. As shown, each returns null and holds no
 * state, so they can be called in any order, and callers must handle a null result.
 */
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

namespace Providers
{
    internal class ValueProvider
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadPrimaryText()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadSecondaryText()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadTertiaryText()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadQuaternaryText()
        {
            return null;
        }
    }
}
