/*
 * Declares what a hole-modify view shares: colours per hole kind, the depth and counterbored
 * header size to apply, the selected through, pin and thread diameters, an end-type inheritance
 * flag, button animation flags and an event aggregator.
 */
using MECMOD;
using PARTITF;
using System.Windows.Xaml.Models;
using INFITF;
using Prism.Events;
using System.Windows;
using CatiaInterop.Shared.Models;
using System.Drawing;
using CatiaAider.Modules.CreateHolesModule.Views;
using HoleTypes;

namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public interface IHoleModifyContext
    {
        Color ThroughHoleColor { get; set; }
        Color PinColor { get; set; }
        Color ThreadColor { get; set; }
        Color CounterboredColor { get; set; }
        IEventAggregator EventAggregator { get; }

        /// <summary>
        /// The explicit public modifier changes nothing, since interface members are public by
        /// default.
        /// </summary>
        public double HoleDepth { get; set; }

        bool IsInheritHoleEndType { get; set; }
        double ModifyHoleHeaderDiameter { get; set; }
        double ModifyHoleHeaderDepth { get; set; }

        double SelectedThroughHoleDiameter { get; set; }
        double SelectedPinHoleDiameter { get; set; }
        double SelectedThreadHoleDiameter { get; set; }

        bool IsThroughHoleBtnAnimate { get; set; }
        bool IsPinBtnAnimate { get; set; }
        bool IsThreadBtnAnimate { get; set; }
        bool IsCounterboredBtnAnimate { get; set; }
    }
}
