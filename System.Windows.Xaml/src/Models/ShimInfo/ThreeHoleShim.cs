/*
 * Shim with three holes, made up of two pins and one bolt, each a BoltInfo, on top of
 * ShimInfoBase.
 */
using CatiaInterop.Shared.Service;
using System.Numerics;

namespace System.Windows.Xaml.Models.ShimInfo
{
    public class ThreeHoleShim : ShimInfoBase
    {

        public ThreeHoleShim(double holeDis, double shimWInVM) : base(holeDis, shimWInVM) { }
        public BoltInfo Pin1 { get; set; }
        public BoltInfo Bolt { get; set; }
        public BoltInfo Pin2 { get; set; }

    }
}
