using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    public static class GeoElemensHelper
    {
        /// <summary>
        /// Win32 GetGlyphOutline format codes. GGO_NATIVE returns each contour as a header followed
        /// by curve records, and the TT_PRIM values mark a record as straight segments, a quadratic
        /// B-spline run or a cubic run.
        /// </summary>
        private static readonly uint GGO_NATIVE = 2u;
        private static readonly ushort TT_PRIM_LINE = 1;
        private static readonly ushort TT_PRIM_QSPLINE = 2;
        private static readonly ushort TT_PRIM_CSPLINE = 3;

        [DllImport("User32", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Called with cbBuffer 0 and no buffer, GetGlyphOutlineW returns the byte count the
        /// outline needs. SetLastError lets Marshal.GetLastWin32Error report why a call failed.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "GetGlyphOutlineW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, ThrowOnUnmappableChar = true)]
        static extern uint GetGlyphOutlineW(IntPtr hdc, uint uChar, uint uFormat, out GlyphMetrics lpgm, uint cbBuffer,
            IntPtr lpvBuffer, ref Matrix2 lpmat2);

        /// <summary>
        /// Shared device context for all glyph queries. GetGlyphOutlineW reads the font currently
        /// selected into it, so a font must be selected before outlines are requested.
        /// </summary>
        private static IntPtr hDC = IntPtr.Zero;

        /// <summary>
        /// Returns the previously selected object, which is the one to select back before the new
        /// font is deleted.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "SelectObject", ExactSpelling = true, SetLastError = true)]
        static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

        private static System.Drawing.FontStyle ConvertToFontStyle(Typeface f)
        {
            return System.Drawing.FontStyle.Regular;
        }
        /// <summary>
        /// Mirrors TTPOLYGONHEADER. Size is the byte length of the whole contour including its
        /// curve records, so the next contour starts Size bytes after this one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct GlyphPosition
        {
            public int Size;

            public int Type;

            [MarshalAs(UnmanagedType.Struct)]
            public PointFx Start;
        }

        /// <summary>
        /// Filled by marshalling, so field order and widths must match GLYPHMETRICS exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct GlyphMetrics
        {
            public uint BlackBoxX;

            public uint BlackBoxY;

            [MarshalAs(UnmanagedType.Struct)]
            public GlyphPoint GlyphOrigin;

            public short CellIncX;

            public short CellIncY;
        }

        /// <summary>
        /// 16.16 fixed point (FIXED), with the fraction first to match the native layout. Value 1
        /// with Fraction 32768 is 1 + 32768/65536 = 1.5, and Value -2 with Fraction 32768 is -1.5.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FixedValue
        {
            public ushort Fraction;

            public short Value;
        }

        /// <summary>
        /// Both coordinates are fixed point in the glyph's design space, with y pointing up.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PointFx
        {
            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue X;

            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue Y;
        }

        /// <summary>
        /// MAT2 transform for GetGlyphOutlineW. The identity (M11 = M22 = Value 1, Fraction 0,
        /// others 0) returns outlines untransformed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Matrix2
        {
            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue M11;

            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue M12;

            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue M21;

            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue M22;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GlyphPoint
        {
            public int X;

            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CellIncrement
        {
            public short X;

            public short Y;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double FixedToDouble(FixedValue a)
        {
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ReleaseDC(IntPtr a)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DeleteObject(IntPtr a)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static List<IGeomElement> GetGlyphElements(Typeface a, double b, char c)
        {
            return null;
        }
    }
}
