// The project's own placement helpers (not CATIA members), under the namespaces their callers import.
namespace DataFormatFunHubLib
{
    using System;

    public static class PositionEx
    {
        /// <summary>The 12 placement values of a position (the three axes, then the origin).</summary>
        public static double[] GetValue(this ProductStructureTypeLib.Position position)
        {
            var components = new object[12];
            position.GetComponents(components);
            return Array.ConvertAll(components, Convert.ToDouble);
        }
    }
}

namespace AfrCommandHelper.Utils
{
    using System.Numerics;

    public static class FunctionHubHelper
    {
        /// <summary>
        /// The placement matrix of a CATIA position (12 values: the three axes, then the origin).
        /// </summary>
        public static Matrix4x4 GetMatrixByVectors(double[] position) => new(
            (float)position[0], (float)position[1], (float)position[2], 0,
            (float)position[3], (float)position[4], (float)position[5], 0,
            (float)position[6], (float)position[7], (float)position[8], 0,
            (float)position[9], (float)position[10], (float)position[11], 1);
    }
}
