/*
 * Holds a coordinate frame as an origin point and three direction vectors, plus an untyped
 * position array.
 */
using System.Numerics;

namespace CatiaAider.Modules.PrdOpModule.Models
{
    public class ChainModel
    {
        public Vector3 OriginPt { get; set; } = Vector3.Zero;
        public Vector3 Xdir { get; set; } = Vector3.Zero;
        public Vector3 Ydir { get; set; } = Vector3.Zero;
        public Vector3 Zdir { get; set; } = Vector3.Zero;
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public object[] ChainPosition { get; set; }
        public ChainModel(Vector3 originPt, Vector3 xDir, Vector3 yDir, Vector3 zDir)
        {
            OriginPt = originPt;
            Xdir = xDir;
            Ydir = yDir;
            Zdir = zDir;
        }
    }
}
