using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// 文字几何体计算结果
    /// </summary>
    public class TextGeometryResult
    {
        /// <summary>
        /// Dequeuing removes each character group in first-in, first-out order, so groups are
        /// consumed once.
        /// </summary>
        public Queue<List<IGeomElement>> CharGeometries { get; set; }
        public List<int> CharSlots { get; set; }
        public List<int> CharLineIndexes { get; set; }
    }

    public static class TextGeometryBuilder
    {
    }
}
