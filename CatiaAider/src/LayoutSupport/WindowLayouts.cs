/*
 * Keeps one process-wide WindowGeometry slot for each of six named views, all null until some
 * caller assigns them.
 */
using GeometryModels;

namespace LayoutSupport
{
    internal static class WindowLayouts
    {
        private static WindowGeometry frontView;
        private static WindowGeometry topView;
        private static WindowGeometry rightView;
        private static WindowGeometry leftView;
        private static WindowGeometry horizontalView;
        private static WindowGeometry isometricView;

        /// <summary>
        /// Getters return the stored instance itself, so a change made through one reader is seen
        /// by every other reader of the same slot.
        /// </summary>
        public static WindowGeometry FrontView { get => frontView; set => frontView = value; }
        public static WindowGeometry TopView { get => topView; set => topView = value; }
        public static WindowGeometry RightView { get => rightView; set => rightView = value; }
        public static WindowGeometry LeftView { get => leftView; set => leftView = value; }
        public static WindowGeometry HorizontalView { get => horizontalView; set => horizontalView = value; }
        public static WindowGeometry IsometricView { get => isometricView; set => isometricView = value; }
    }
}
