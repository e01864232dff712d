/*
 * Declares what a hole-set layout shares: diameters per hole kind, edge distances and spacings,
 * counterbored header size, depth and limit options, colours, a rectangular pattern, an end-plane
 * reference, created holes with their owning parts, two-part options and button animation flags.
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
    public interface IHoleSetContext
    {
        #region Holes Info
        double ThroughHoleDiameter { get; set; }
        double PinHoleDiameter { get; set; }
        double ThreadHoleDiameter { get; set; }
        double DistanceToStartEdge { get; set; }
        double DistanceToSideEdge { get; set; }
        double SpaceOnStartDirection { get; set; }
        double HoleSpace { get; set; }
        double CounterboredHeaderDiameter { get; set; }
        double CounterboredHeaderDepth { get; set; }
        bool IsThreadHole { get; set; }
        bool IsCounterbored { get; set; }

        int HoleLimitType { get; set; }
        double HoleDepth { get; set; }
        bool IsContinued { get; set; }
        #endregion

        Color ThroughHoleColor { get; set; }
        Color PinColor { get; set; }
        Color ThreadColor { get; set; }
        Color CounterboredColor { get; set; }
        RectPatternModel RectPatten { get; set; }
        Reference EndPlanRef { get; set; }
        List<Hole> CreatedHoles { get; set; }
        Part HolePart { get; set; }
        /// <summary>
        /// Get-only here too, so the list object stays fixed and only its contents change.
        /// </summary>
        List<Part> CreatedHoleOwners { get; }
        IEventAggregator EventAggregator { get; }

        /// <summary>
        /// Same signature as in IHoleCreatePageContext, so one class implementing both interfaces
        /// satisfies it with a single public method.
        /// </summary>
        void ReadHolePairInfo();
        bool IsTwoPartMode { get; set; }
        bool IsSecondPartCounterbored { get; set; }
        double EuropSpace { get; set; }
        bool IsPHGHPRevers { get; set; }

        bool IsPHPBtnAnimate  { get; set; }
        bool IsSingleHoleBtnAnimate { get; set; }
        bool IsHPHHPHBtnAnimate { get; set; }
        bool IsHHBtnAnimate { get; set; }
        bool IsPHPHBtnAnimate { get; set; }
        bool IsHPHPBtnAnimate { get; set; }
        bool IsEuropBtnAnimate { get; set; }
    }
}
