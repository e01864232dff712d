/*
 * Reworks the selected holes into one of four types. Modify sets each hole's type, threading and
 * the size belonging to that type. ModifyHoleMain then, unless the end type is inherited, ends the
 * hole at an offset of HoleDepth, updates each hole, and colours all of them in one SetColor call.
 */
using System.Drawing;
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.Helpers;
using INFITF;
using MECMOD;
using PARTITF;

#pragma warning disable 105, 612, 714, 649, 8073, 168, 465
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public static class ModifyHoleImpl
    {
        /// <summary>The hole types ModifyHoleMain takes.</summary>
        public const string ThroughHole = "ThroughHole";
        public const string Pin = "Pin";
        public const string Thread = "Thread";
        public const string Counterbored = "Counterbored";

        /// <summary>
        /// The hole type is a plain string, so the compiler cannot catch a misspelled type.
        /// Reworks the selected holes into the type with the page's sizes and colour; unless the end type is
        /// inherited, each hole then ends at HoleDepth.
        /// </summary>
        public static void ModifyHoleMain(string holeType, IHoleModifyContext viewModel)
        {
            var selection = CatiaAppManager.Acd?.Selection;
            // Only selected elements that are Holes are taken; with no document or no holes, the
            // tip is shown and nothing changes.
            var holes = selection?.Elements1.OfType<Hole>().ToList() ?? new List<Hole>();
            if (holes.Count == 0)
            {
                MessageBoxHelper.TipMessage("请先选择要修改的孔");
                return;
            }

            // The colour is resolved before any hole is touched, so an unknown type throws without
            // modifying anything.
            Color color = holeType switch
            {
                ThroughHole => viewModel.ThroughHoleColor,
                Pin => viewModel.PinColor,
                Thread => viewModel.ThreadColor,
                Counterbored => viewModel.CounterboredColor,
                _ => throw new ArgumentException($"Unknown hole type '{holeType}'.", nameof(holeType))
            };
            foreach (var hole in holes)
            {
                Modify(hole, holeType, viewModel);
                if (!viewModel.IsInheritHoleEndType)
                {
                    hole.BottomLimit.LimitMode = CatLimitMode.catOffsetLimit;
                    hole.BottomLimit.Dimension.Value = viewModel.HoleDepth;
                }

                // Each hole is updated once, after its type, size and end are all set.
                CatiaHelper.Update(hole);
            }

            HoleService.SetColor(selection, holes, color);
        }

        private static void Modify(Hole hole, string holeType, IHoleModifyContext viewModel)
        {
            // Every type other than Counterbored resets the hole to simple, and threading is
            // smooth unless the type is Thread.
            hole.Type = holeType == Counterbored ? CatHoleType.catCounterboredHole : CatHoleType.catSimpleHole;
            hole.ThreadingMode = holeType == Thread
                ? CatHoleThreadingMode.catThreadedHoleThreading
                : CatHoleThreadingMode.catSmoothHoleThreading;
            // Each case sets only its own size; Counterbored changes just the head diameter and
            // depth and keeps the hole diameter.
            switch (holeType)
            {
                case ThroughHole:
                    hole.Diameter.Value = viewModel.SelectedThroughHoleDiameter;
                    break;
                case Pin:
                    hole.Diameter.Value = viewModel.SelectedPinHoleDiameter;
                    break;
                case Thread:
                    hole.ThreadDiameter.Value = viewModel.SelectedThreadHoleDiameter;
                    break;
                case Counterbored:
                    hole.HeadDiameter.Value = viewModel.ModifyHoleHeaderDiameter;
                    hole.HeadDepth.Value = viewModel.ModifyHoleHeaderDepth;
                    break;
            }
        }
    }
}
