using System.Runtime.InteropServices;
using System.Text;

namespace System.Windows.Xaml.Infrastructure.BoundingBox;

public static partial class MbbCppInterop
{
    /// <summary>
    /// The native side fills axes, corners and errorMessage in place. The caller allocates them,
    /// and errorMessageCapacity must not exceed the StringBuilder's capacity.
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
}
