/*
 * Reads a character's outline from GDI as polylines and cubic Bezier pieces. GetGlyphElements
 * makes a System.Drawing font from the WPF typeface and selects it into the screen device context
 * held in hDC. It then calls GetGlyphOutlineW twice: first for the buffer size, then for the data.
 * Next it walks the packed TTPOLYGONHEADER and TTPOLYCURVE records, turning 16.16 fixed values
 * into doubles and negating y. Its finally block frees the buffer, puts back the previous font,
 * deletes the created font and releases the context, whichever way the method exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    public static class GeoElemensHelper
    {
        /// <summary>
        /// GGO_NATIVE asks GetGlyphOutlineW for the outline as curve records. The three TT_PRIM
        /// values are the record types for a polyline, a quadratic B-spline and a cubic Bezier
        /// spline.
        /// </summary>
        private static readonly uint GGO_NATIVE = 2u;
        private static readonly ushort TT_PRIM_LINE = 1;
        private static readonly ushort TT_PRIM_QSPLINE = 2;
        private static readonly ushort TT_PRIM_CSPLINE = 3;

        [DllImport("User32", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("gdi32", EntryPoint = "GetGlyphOutlineW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, ThrowOnUnmappableChar = true)]
        static extern uint GetGlyphOutlineW(IntPtr hdc, uint uChar, uint uFormat, out GlyphMetrics lpgm, uint cbBuffer,
            IntPtr lpvBuffer, ref Matrix2 lpmat2);

        private static IntPtr hDC = IntPtr.Zero;

        [DllImport("gdi32", EntryPoint = "SelectObject", ExactSpelling = true, SetLastError = true)]
        static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

        private static System.Drawing.FontStyle ConvertToFontStyle(Typeface f)
        {
            var style = System.Drawing.FontStyle.Regular;
            // Weights are compared as OpenType numbers, so Bold (700) and anything heavier sets
            // Bold, while SemiBold (600) stays regular.
            if (f.Weight.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight())
                style |= System.Drawing.FontStyle.Bold;
            // System.Drawing has no oblique style, so oblique is mapped to italic as well.
            if (f.Style == FontStyles.Italic || f.Style == FontStyles.Oblique)
                style |= System.Drawing.FontStyle.Italic;
            return style;
        }

        [DllImport("User32", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32", EntryPoint = "DeleteObject")]
        static extern bool DeleteGdiObject(IntPtr hObject);
        /// <summary>
        /// Mirrors TTPOLYGONHEADER. Size is the byte length of the whole contour, header included,
        /// and the walk below uses it to step from one contour to the next.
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
        /// Mirrors GLYPHMETRICS. The calls below receive it as an out argument and discard it.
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
        /// Mirrors the 16.16 FIXED value: the unsigned fraction comes first in memory, then the
        /// signed integer part.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FixedValue
        {
            public ushort Fraction;

            public short Value;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PointFx
        {
            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue X;

            [MarshalAs(UnmanagedType.Struct)]
            public FixedValue Y;
        }

        /// <summary>
        /// Mirrors MAT2, the transform GetGlyphOutlineW applies to the outline.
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
            // The integer part acts as the floor and the fraction is always added, so negative
            // values come out right. For example, Value −1 with Fraction 32768 gives −1 + 0.5 =
            // −0.5.
            return a.Value + a.Fraction / 65536.0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ReleaseDC(IntPtr a)
        {
            // Pairs with GetDC(IntPtr.Zero), so the window handle is zero here too.
            ReleaseDC(IntPtr.Zero, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DeleteObject(IntPtr a)
        {
            DeleteGdiObject(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static List<IGeomElement> GetGlyphElements(Typeface a, double b, char c)
        {
            // The outline of c in font a at b pixels per em, y down (as WPF outlines are), the
            // glyph's origin at (0, 0). A character the font has no outline for gives an empty list.
            var elements = new List<IGeomElement>();
            // The size is given in pixels, so b maps directly to the em size GDI uses for the
            // outline.
            using var font = new System.Drawing.Font(a.FontFamily.Source, (float)b, ConvertToFontStyle(a), System.Drawing.GraphicsUnit.Pixel);
            // ToHfont makes a GDI font handle that the Font object does not free; finally deletes
            // it.
            var hFont = font.ToHfont();
            hDC = GetDC(IntPtr.Zero);
            // SelectObject returns the font that was selected before. Finally selects that font
            // again before deleting hFont, so hFont is never deleted while still selected.
            var oldFont = SelectObject(hDC, hFont);
            var buffer = IntPtr.Zero;
            try
            {
                // Only the diagonal is set, which makes this the identity, so the outline comes
                // back untransformed.
                var identity = new Matrix2 { M11 = new FixedValue { Value = 1 }, M22 = new FixedValue { Value = 1 } };
                // With no buffer, GetGlyphOutlineW returns the number of bytes needed. A result of
                // 0 means there is no outline (a space, for instance), and uint.MaxValue is
                // GDI_ERROR. The early return below still runs finally.
                var size = GetGlyphOutlineW(hDC, c, GGO_NATIVE, out _, 0, IntPtr.Zero, ref identity);
                if (size == 0 || size == uint.MaxValue)
                    return elements;
                buffer = Marshal.AllocHGlobal((int)size);
                GetGlyphOutlineW(hDC, c, GGO_NATIVE, out _, size, buffer, ref identity);

                Point ToPoint(PointFx p) => new Point(FixedToDouble(p.X), -FixedToDouble(p.Y));
                // PointFx holds four 16-bit fields, so it is eight bytes, which is the stride of
                // the point arrays in each record.
                var pointSize = Marshal.SizeOf<PointFx>();
                var contour = 0;
                while (contour < size)
                {
                    // One contour: TTPOLYGONHEADER, then TTPOLYCURVE records (wType, cpfx, cpfx points).
                    var header = Marshal.PtrToStructure<GlyphPosition>(buffer + contour);
                    var start = ToPoint(header.Start);
                    var current = start;
                    // Records start right after the 16-byte header, which holds two ints and a
                    // PointFx.
                    var record = contour + Marshal.SizeOf<GlyphPosition>();
                    while (record < contour + header.Size)
                    {
                        // Each TTPOLYCURVE is a 2-byte type and a 2-byte point count followed by
                        // the points, hence the 4-byte skip. For example, a line record with 3
                        // points takes 4 + 3 × 8 = 28 bytes, the amount added to record at the end
                        // of the loop.
                        var type = (ushort)Marshal.ReadInt16(buffer + record);
                        var count = (ushort)Marshal.ReadInt16(buffer + record + 2);
                        var points = new Point[count];
                        for (var i = 0; i < count; i++)
                            points[i] = ToPoint(Marshal.PtrToStructure<PointFx>(buffer + record + 4 + i * pointSize));

                        if (type == TT_PRIM_LINE)
                        {
                            // A line record continues from the current point, so one polyline runs
                            // from current through every listed point.
                            elements.Add(new PolyLine(current, points));
                            current = points[^1];
                        }
                        else if (type == TT_PRIM_QSPLINE)
                        {
                            // A quadratic B-spline: between two control points lies an implied
                            // on-curve point midway; each piece becomes one cubic Bezier.
                            for (var i = 0; i < count - 1; i++)
                            {
                                // Example: for points B, C, D after current A, the pieces are
                                // A→mid(B,C) with control B, then mid(B,C)→D with control C. Only
                                // the last point is used as given.
                                var end = i == count - 2 ? points[i + 1] : new Point((points[i].X + points[i + 1].X) / 2, (points[i].Y + points[i + 1].Y) / 2);
                                var control = points[i];
                                // This is degree elevation: the cubic's inner controls lie two
                                // thirds of the way from each end toward the quadratic control,
                                // which draws the same curve.
                                elements.Add(new CubicBezierSpline(current, current + (control - current) * (2.0 / 3), end + (control - end) * (2.0 / 3), end));
                                current = end;
                            }
                        }
                        else if (type == TT_PRIM_CSPLINE)
                        {
                            // Points are read in threes: two controls, then the on-curve end that
                            // becomes current.
                            for (var i = 0; i + 2 < count; i += 3)
                            {
                                elements.Add(new CubicBezierSpline(current, points[i], points[i + 1], points[i + 2]));
                                current = points[i + 2];
                            }
                        }
                        record += 4 + count * pointSize;
                    }
                    // Each contour closes back to its start.
                    if (current != start)
                        elements.Add(new PolyLine(current, start));
                    contour += header.Size;
                }
                return elements;
            }
            finally
            {
                // This runs on the early return as well as after the walk. The buffer is freed
                // only if it was allocated.
                if (buffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(buffer);
                SelectObject(hDC, oldFont);
                DeleteObject(hFont);
                ReleaseDC(hDC);
            }
        }
    }
}
