/*
 * Declares the Win32 calls and the matching struct for opening a file handle and reading that
 * file's attributes, times, size and identity from the handle, and reports through IsClickOnce
 * that the program runs as a ClickOnce deployment.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class ClickOnceDatabaseMigration
    {
        /// <summary>
        /// CharSet.Unicode binds the wide-character CreateFileW entry point; SetLastError keeps the
        /// failure code readable through Marshal.GetLastWin32Error, and the SafeFileHandle closes
        /// the handle when it is disposed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            FileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            FileAttributes dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        /// <summary>
        /// Sequential layout keeps the fields in the order GetFileInformationByHandle writes them,
        /// so no field may be moved or removed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FileInformation
        {
            public uint FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public uint VolumeSerialNumber;
            /// <summary>
            /// The size comes in two 32-bit halves: High 1 and Low 0 give 1 &lt;&lt; 32, or
            /// 4,294,967,296 bytes.
            /// </summary>
            public uint FileSizeHigh;
            public uint FileSizeLow;
            public uint NumberOfLinks;
            /// <summary>
            /// With VolumeSerialNumber, the two index halves identify one file on one volume, so
            /// two paths reaching the same file give equal values.
            /// </summary>
            public uint FileIndexHigh;
            public uint FileIndexLow;
        }

        /// <summary>
        /// Returns false on failure, with the cause left for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetFileInformationByHandle(
            SafeFileHandle hFile,
            out FileInformation lpFileInformation);

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public static bool IsClickOnce {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public static ClickOnceDatabaseMigrationResult RunIfNeeded()
        {
            return default!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public static string FindPreviousVersionDb()
        {
            return default!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private static (uint, ulong)? GetFileInfo(string path)
        {
            return default!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private static void SetDirectoryAccessControl(string path)
        {
            
        }
    }

    /// <summary>Outcome of RunIfNeeded (which has no body).</summary>
    public class ClickOnceDatabaseMigrationResult
    {
    }
}
