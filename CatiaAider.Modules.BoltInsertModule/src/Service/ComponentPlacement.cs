using System;
using System.Numerics;
using ProductStructureTypeLib;
using Vector = CatiaInterop.Shared.Service.Vector;

namespace CatiaAider.Modules.BoltInsertModule.Service
{
    /// <summary>
    /// Stateless helpers that pass positions to the product structure library as object arrays.
    /// </summary>
    public static class ComponentPlacement
    {
        public static object[] ConvertFrameToProductPosition(Product targetProduct, object[] sourceFrame, object[] targetFrame)
        {
            return null;
        }

        public static object[] ToObjectArray(double[] values)
        {
            return Array.ConvertAll(values, v => (object)v);
        }

        /// <summary>
        /// The 12 position values of a part at origin with its Z axis along z (a unit vector): X square to z from
        /// the world X (the world Y when z lies near X), Y = Z × X.
        /// </summary>
        public static object[] AlongAxis(Vector3 origin, Vector3 z)
        {
            var x = Vector.Normalize(Vector3.Cross(Math.Abs(z.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY, z));
            var y = Vector3.Cross(z, x);
            return ToObjectArray(new double[] { x.X, x.Y, x.Z, y.X, y.Y, y.Z, z.X, z.Y, z.Z, origin.X, origin.Y, origin.Z });
        }
    }
}
