/*
 * Wraps a native minimum-box routine: Compute passes a WRL mesh path to the exported function and
 * converts its raw doubles into a MinimumBoundingBoxResult.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

public static partial class MbbCppInterop
{
    /// <summary>
    /// Cdecl with ANSI strings; the caller allocates the axes, corners and error buffers and passes
    /// the error capacity alongside.
    /// </summary>
    [DllImport("BraneTo.MBB.dll", EntryPoint = "ComputeMBB",
        CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern int NativeComputeMbb([MarshalAs(UnmanagedType.LPStr)] string wrlPath,
        out double centerX, out double centerY, out double centerZ, out double sizeX,
        out double sizeY, out double sizeZ, out double volume, out double elapsedMs,
        [Out] double[] axes, [Out] double[] corners,
        [MarshalAs(UnmanagedType.LPStr)] StringBuilder errorMessage, int errorMessageCapacity);

    public static MinimumBoundingBoxResult Compute(string wrlPath)
        => ComputeInternal(wrlPath);

    /// <summary>Runs the native computation on the mesh file; a non-zero code is a failure with its message.</summary>
    private static MinimumBoundingBoxResult ComputeInternal(string wrlPath)
    {
        // Nine doubles hold three axes and 24 hold eight corners; item i is read from indices 3i
        // to 3i+2, so axis 1 uses 3, 4 and 5.
        var axes = new double[9];
        var corners = new double[24];
        var error = new StringBuilder(512);
        int code = NativeComputeMbb(wrlPath, out var cx, out var cy, out var cz, out var sx, out var sy, out var sz,
            out var volume, out var elapsedMs, axes, corners, error, error.Capacity);
        // A non-zero code gives Success false, the native message, and null Axes and Corners.
        if (code != 0) return new MinimumBoundingBoxResult { ErrorMessage = error.ToString() };
        // Doubles are narrowed to float, and HalfExtents is half of Dimensions.
        var dimensions = new Numerics.Vector3((float)sx, (float)sy, (float)sz);
        return new MinimumBoundingBoxResult
        {
            Success = true,
            Center = new Numerics.Vector3((float)cx, (float)cy, (float)cz),
            Dimensions = dimensions,
            HalfExtents = dimensions / 2,
            Volume = volume,
            ElapsedMs = elapsedMs,
            Axes = Enumerable.Range(0, 3).Select(i => new Numerics.Vector3((float)axes[3 * i], (float)axes[3 * i + 1], (float)axes[3 * i + 2])).ToArray(),
            Corners = Enumerable.Range(0, 8).Select(i => new Numerics.Vector3((float)corners[3 * i], (float)corners[3 * i + 1], (float)corners[3 * i + 2])).ToArray()
        };
    }
}
