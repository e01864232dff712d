using System;
using ProductStructureTypeLib;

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
    }
}
