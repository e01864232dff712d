namespace CatiaInterop.Shared.Helpers
{
    public static partial class CatiaScreenshotHelper
    {
        /// <summary>
        /// The first three values of a coordinate array returned by the viewer.
        /// </summary>
        private static System.Numerics.Vector3 ExtractVector3FromDouble(double[] values) => values.ToVector3f();
    }
}
