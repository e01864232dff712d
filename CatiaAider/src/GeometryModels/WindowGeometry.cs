/*
 * Holds the placement numbers of one window as plain mutable fields: an origin as a float Vector2,
 * and integer position, size, client area, title bar, border, depth and zoom values. Each value
 * has a get/set method pair except the title bar size, which uses properties. No setter checks or
 * links values, so client sizes are not kept within the outer size.
 */
using System.Numerics;

namespace GeometryModels
{
    internal class WindowGeometry
    {
        /// <summary>
        /// The only non-integer value; it is stored apart from left and top and not kept in step
        /// with them.
        /// </summary>
        private Vector2 origin;
        private int left;
        private int top;
        private int width;
        private int height;
        private int clientLeft;
        private int clientTop;
        private int clientWidth;
        private int clientHeight;
        private int titleBarWidth;
        private int titleBarHeight;
        private int borderWidth;
        private int borderHeight;
        private int depth;
        private int zoom;

        public Vector2 GetOrigin() => origin;
        public void SetOrigin(Vector2 value) => origin = value;

        public int GetLeft() => left;
        public void SetLeft(int value) => left = value;

        public int GetTop() => top;
        public void SetTop(int value) => top = value;

        public int GetWidth() => width;
        public void SetWidth(int value) => width = value;

        public int GetHeight() => height;
        public void SetHeight(int value) => height = value;

        public int GetClientLeft() => clientLeft;
        public void SetClientLeft(int value) => clientLeft = value;

        public int GetClientTop() => clientTop;
        public void SetClientTop(int value) => clientTop = value;

        public int GetClientWidth() => clientWidth;
        public void SetClientWidth(int value) => clientWidth = value;

        public int GetClientHeight() => clientHeight;
        public void SetClientHeight(int value) => clientHeight = value;

        /// <summary>
        /// These are properties rather than method pairs, so callers use property syntax for these
        /// two values.
        /// </summary>
        public int TitleBarWidth { get => titleBarWidth; set => titleBarWidth = value; }
        public int TitleBarHeight { get => titleBarHeight; set => titleBarHeight = value; }

        public int GetBorderWidth() => borderWidth;
        public void SetBorderWidth(int value) => borderWidth = value;

        public int GetBorderHeight() => borderHeight;
        public void SetBorderHeight(int value) => borderHeight = value;

        public int GetDepth() => depth;
        public void SetDepth(int value) => depth = value;

        public int GetZoom() => zoom;
        public void SetZoom(int value) => zoom = value;
    }
}
