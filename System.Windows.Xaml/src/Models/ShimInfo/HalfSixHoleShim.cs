/*
 * Shim with three holes, named Bolt1, Pin and Bolt2, each a BoltInfo, alongside the shared
 * dimensions in ShimInfoBase.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class HalfSixHoleShim : ShimInfoBase
    {

        public HalfSixHoleShim(double holeDis, double shimWInVM) : base(holeDis, shimWInVM) { }
        public BoltInfo Bolt1 { get; set; }
        public BoltInfo Pin { get; set; }
        public BoltInfo Bolt2 { get; set; }
    }
}
