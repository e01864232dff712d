/*
 * Common shape for shim descriptions, holding size, hole layout, orientation vectors, part numbers
 * and the two axis BoltInfo entries. Every property has a public setter. Subclasses add only their
 * own named pin and bolt slots, and they pass both constructor arguments straight to this base.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class ShimInfoBase : IShimInfo
    {
        public ShimInfoBase(double holeDis, double shimWInVM)
        {
        }
        public int HoleCount { get; set; }
        public double Width { get; set; }
        public double SpaceToShortEdge { get; set; }
        public double HoleDis { get; set; }
        public double HoleRadius { get; set; }
        public double Thicknees { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 OriginPoint { get; set; }
        public object[] Position { get; set; }
        public string HolePartPartNumber { get; set; }
        public string ThreadPartPartNumber { get; set; }
        public BoltInfo Axis_A { get; set; }
        public BoltInfo Axis_B { get; set; }

        protected static double GetRadius(string v)
        {
            return 0;
        }

        protected object[] SetPosition(Vector3 xAxis)
        {
            return null;
        }
    }
}
