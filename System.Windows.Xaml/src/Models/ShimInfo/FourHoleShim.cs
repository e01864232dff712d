/*
 * Shim with four holes, named as two pins and two bolts, each described by a BoltInfo; size and
 * placement come from ShimInfoBase.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class FourHoleShim : ShimInfoBase
    {

        public FourHoleShim(double holeDis, double shimWInVM) : base(holeDis, shimWInVM) { }
        public BoltInfo Pin1 { get; set; }
        public BoltInfo Bolt1 { get; set; }
        public BoltInfo Pin2 { get; set; }
        public BoltInfo Bolt2 { get; set; }
    }
}
