/*
 * Declares what a hole-creation page shares: colours per hole kind, the target part, created holes
 * and their owning parts, depth and limit settings, button animation flags, thread-depth sync
 * values and an event aggregator.
 */
using MECMOD;
using PARTITF;
using System.Windows.Xaml.Models;
using INFITF;
using Prism.Events;
using System.Collections.Generic;
using System.Drawing;

namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public interface IHoleCreatePageContext
    {
        Color ThroughHoleColor { get; set; }
        Color PinColor { get; set; }
        Color ThreadColor { get; set; }
        Color CounterboredColor { get; set; }
        List<Hole> CreatedHoles { get; set; }
        /// <summary>
        /// Get-only, so callers change the existing list's contents rather than replacing it,
        /// unlike CreatedHoles.
        /// </summary>
        List<Part> CreatedHoleOwners { get; }
        Part HolePart { get; set; }
        IEventAggregator EventAggregator { get; }

        void ReadHolePairInfo();

        double HoleDepth { get; set; }
        int HoleLimitType { get; set; }
        bool IsContinued { get; set; }
        bool IsCounterbored { get; set; }

        bool IsByOtherPartBtnAnimate { get; set; }
        bool IsMultiFaceHoleBtnAnimate { get; set; }
        bool IsLongHoleBtnAnimate { get; set; }
        bool IsSyncThreadDepthBtnAnimate { get; set; }

        /// <summary>
        /// Thread-depth alignment: threaded holes at least EndToEndDepth deep are threaded end to end, the others
        /// get ThreadLength (at most their depth).
        /// </summary>
        bool IsThreadDepthSynced { get; set; }
        double EndToEndDepth { get; set; }
        /// <summary>
        /// For example, with EndToEndDepth 20 and ThreadLength 12, a 25-deep threaded hole is
        /// threaded fully, a 15-deep one gets 12 and a 10-deep one gets 10.
        /// </summary>
        double ThreadLength { get; set; }
    }
}
