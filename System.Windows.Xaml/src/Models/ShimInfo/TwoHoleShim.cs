/*
 * Shim with two bolt holes and no pins, with each bolt a BoltInfo, built on ShimInfoBase.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class TwoHoleShim : ShimInfoBase
    {

        public TwoHoleShim(double holeDis, double shimWInVM) : base(holeDis, shimWInVM) { }
        public BoltInfo Bolt1 { get; set; }

        public BoltInfo Bolt2 { get; set; }
    }
}
