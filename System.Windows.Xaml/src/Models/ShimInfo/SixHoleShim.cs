/*
 * Shim with six holes, made up of four bolts and two pins, each a BoltInfo, alongside the shared
 * dimensions and axes in ShimInfoBase.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class SixHoleShim : ShimInfoBase
    {

        public SixHoleShim(double holeDis, double shimWInVM) : base(holeDis, shimWInVM) { }
        public BoltInfo Bolt1 { get; set; }
        public BoltInfo Pin1 { get; set; }
        public BoltInfo Bolt2 { get; set; }
        public BoltInfo Bolt3 { get; set; }
        public BoltInfo Pin2 { get; set; }
        public BoltInfo Bolt4 { get; set; }
    }
}
