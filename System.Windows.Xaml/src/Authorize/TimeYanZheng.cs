/*
 * Holds a registry path and three value names in readonly fields, plus a stored time and a flag.
 * It exposes boolean properties and registry helper methods. As shown, the constructor sets
 * nothing, CanOpenRegistry and IsInFreeTime return true, LastTime returns 0, and the helpers
 * return fixed results or do nothing. No registry access takes place.
 */
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Authorize.Models;
using Microsoft.Win32;

namespace System.Windows.Xaml.Authorize
{
    public class TimeYanZheng
    {
        private readonly string _registryPath;

        private readonly string _firstRunKey;

        private readonly string _lastRunKey;

        private readonly string _checkKey;

        private int _lastTime;

        private bool _canOpenRegistry;
        /// <summary>
        /// The getter returns 0 and the setter discards its value, so _lastTime never changes.
        /// </summary>
        public int LastTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public bool CanOpenRegistry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// Forwards to IsInFreeTime, so both properties always give the same value, and a change to
        /// IsInFreeTime changes both.
        /// </summary>
        public bool IsUserModifyTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return IsInFreeTime;
            }
        }
        public bool IsInFreeTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeYanZheng()
        {
        }

        /// <summary>
        /// Returns true for any path and name, including null, without consulting the registry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool KeyExists(string path, string name)
        {
            return true;
        }

        /// <summary>
        /// Returns true whatever arguments it is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckRegistry(string path, string firstKey, string lastKey, string checkKey)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteValue(string name, string value)
        {
        }
        /// <summary>
        /// Returns 0 for every path and name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int ReadValue(string path, string name)
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteValues(string path, string firstKey, string lastKey, string checkKey)
        {
        }
        /// <summary>
        /// Accepts any value, including null or empty, as valid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsValid(string value)
        {
            return true;
        }
    }
}
