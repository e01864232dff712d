/*
 * Builds one hole set in CATIA from a picked edge and face. ProcessHoleSet reads the selection and
 * builds a RectPatternModel frame from the edge and first face. GetPlacements turns the layout
 * name into pin and hole positions in that frame, CreateHoleAt makes each hole with the context's
 * sizes and end limit, and Colour paints them by kind. In two-part mode the same points are mapped
 * into the second face's part and mated holes are made there, paired with the first part's holes
 * by index. The context is shared state: the end plane, created holes and owner parts collect
 * there, and the layout's button animation flag stays raised until the finally block clears it.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.InteropServices;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Base;
using System.Windows.Xaml.Models;
using HolePairs;
using HoleTypes;
using INFITF;
using MECMOD;

#pragma warning disable 714, 168, 612, 618, 465
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    /// <summary>
    /// 根据边线和面创建孔
    /// </summary>
    public static class CreateHolesByEdgeAndFaceImpl
    {
        private static readonly string[] holeTexts;

        /// <summary>
        /// Creates the hole set of the layout on the picked face, placed from the picked edge: an edge and a face
        /// (and, in two-part mode, a face of the second part; a plane is the end plane) must be selected.
        /// </summary>
        internal static void ProcessHoleSet(string holeType, IHoleSetContext context)
        {
            var selection = CatiaAppManager.Acd?.Selection;
            var picked = CreateHoleByOtherPartImpl.GetSelectedElements(selection);
            // Only the first picked edge is used, and the faces keep selection order: faces[0]
            // gets the first part's holes, and faces[1] the second part's.
            var edge = picked.FirstOrDefault(e => e.Value is Edge);
            var faces = picked.Where(e => e.Value is Face).ToList();
            // The && binds tighter than the ||, so a second face is needed only in two-part mode.
            if (edge == null || faces.Count == 0 || context.IsTwoPartMode && faces.Count < 2)
            {
                MessageBoxHelper.TipMessage(context.IsTwoPartMode ? "请先选择一条边线和两个零件上的面" : "请先选择一条边线和一个面");
                return;
            }

            // The end plane is stored only when one is picked; otherwise the context keeps
            // whatever EndPlanRef it already held.
            if (picked.FirstOrDefault(e => e.Value is MECMOD.Plane) is { } endPlane)
                context.EndPlanRef = endPlane.Reference;
            SetAnimate(holeType, context, true);
            try
            {
                context.RectPatten = new RectPatternModel(CatiaAppManager.Acd is PartDocument, edge, null, faces[0]);
                context.HolePart = context.RectPatten.SupportPart;
                var placements = GetPlacements(holeType, context);
                // firstHoles is index-aligned with placements, and Colour relies on that to find
                // each hole's kind.
                var firstHoles = placements.Select(p => CreateHoleAt(context, faces[0], context.HolePart,
                    PointOf(context.RectPatten, p.X, p.Y), p.Kind, false)).ToList();
                AddOwner(context, context.HolePart);
                Colour(selection, context, placements, firstHoles);
                if (!context.IsTwoPartMode)
                    return;

                // The mates go in at the same places in the second part, as that part sees them.
                var secondPart = CatiaAppManager.GetPart(faces[1]);
                // System.Numerics applies a product left to right to a row vector, so a point goes
                // from the first face's coordinates to root, then from root into the second face's
                // coordinates.
                var toSecond = faces[0].GetMatrixToRoot() * CreateHoleByOtherPartImpl.Invert(faces[1].GetMatrixToRoot());
                // Each pair takes the hole at the same index in firstHoles, so the pairs stay
                // aligned with placements for the second Colour call.
                var pairs = placements.Select((p, i) => new HolePair(firstHoles[i], CreateHoleAt(context, faces[1], secondPart,
                    Vector3.Transform(PointOf(context.RectPatten, p.X, p.Y), toSecond), p.Kind, true))).ToList();
                AddOwner(context, secondPart);
                Colour(selection, context, placements, pairs.Select(p => p.SecondHole).ToList());
            }
            finally
            {
                // This runs even when GetPlacements throws on an unknown layout, so the button
                // never stays animated.
                SetAnimate(holeType, context, false);
            }
        }

        /// <summary>
        /// Where the set's holes go, from the picked edge's start (x along the edge, y into the face): P a pin hole,
        /// H a hole. The first hole is DistanceToStartEdge along and DistanceToSideEdge in; holes next to each other
        /// are SpaceOnStartDirection apart, the two halves of a set HoleSpace apart; the Europ set has a second
        /// column EuropSpace further in.
        /// </summary>
        internal static List<(char Kind, double X, double Y)> GetPlacements(string holeType, IHoleSetContext context)
        {
            // Each character is one position: P is a pin hole, H is a hole, and a space splits the
            // set into halves.
            var row = holeType switch
            {
                HoleLayoutGroup.PHP => "PHP",
                HoleLayoutGroup.SingleHole => "H",
                HoleLayoutGroup.HH => "H H",
                HoleLayoutGroup.HPHHPH => "HPH HPH",
                HoleLayoutGroup.PH_HP => context.IsPHGHPRevers ? "HP PH" : "PH HP",
                HoleLayoutGroup.Europ => "H",
                _ => throw new ArgumentException($"Unknown hole set '{holeType}'.", nameof(holeType))
            };
            var placements = new List<(char Kind, double X, double Y)>();
            var x = context.DistanceToStartEdge;
            // For example, "PH HP" with DistanceToStartEdge 10, SpaceOnStartDirection 20 and
            // HoleSpace 50 gives P at 10, H at 30, H at 80 and P at 100. A space only changes the
            // next gap and adds no position itself.
            for (var i = 0; i < row.Length; i++)
            {
                if (row[i] == ' ')
                    continue;
                if (i > 0)
                    x += row[i - 1] == ' ' ? context.HoleSpace : context.SpaceOnStartDirection;
                placements.Add((row[i], x, context.DistanceToSideEdge));
            }

            // The Europ row is a single H, so its extra hole sits at the same x, offset EuropSpace
            // further from the side edge.
            if (holeType == HoleLayoutGroup.Europ)
                placements.Add(('H', x, context.DistanceToSideEdge + context.EuropSpace));
            return placements;
        }

        /// <summary>
        /// One hole: a pin hole, or a hole that is threaded (IsThreadHole) or through and counterbored as asked; in
        /// the second part a hole is threaded unless IsSecondPartCounterbored. Its end follows HoleLimitType.
        /// </summary>
        private static PARTITF.Hole CreateHoleAt(IHoleSetContext context, SelectedElement face, Part part, Vector3 point,
            char kind, bool inSecondPart)
        {
            var factory = (PARTITF.ShapeFactory)part.ShapeFactory;
            var hole = factory.AddNewHoleFromPoint(point.X, point.Y, point.Z, face.Reference, context.HoleDepth);
            // HoleLimitType is cast straight to CATIA's limit mode, so its numeric values must
            // match CatLimitMode.
            hole.BottomLimit.LimitMode = (PARTITF.CatLimitMode)context.HoleLimitType;
            // An up-to-plane end with no picked plane is left without a limiting element.
            if (hole.BottomLimit.LimitMode == PARTITF.CatLimitMode.catUpToPlaneLimit && context.EndPlanRef != null)
                hole.BottomLimit.LimitingElement = context.EndPlanRef;
            // In the first part a hole is threaded only when IsThreadHole is set and two-part mode
            // is off. In the second part it is threaded unless IsSecondPartCounterbored is set. A
            // pin hole is never threaded or counterbored.
            var threaded = kind == 'H' && (inSecondPart ? !context.IsSecondPartCounterbored : context.IsThreadHole && !context.IsTwoPartMode);
            // For example, in two-part mode with IsCounterbored set and IsSecondPartCounterbored
            // clear, first-part holes are counterbored through holes and their mates are threaded.
            var counterbored = kind == 'H' && !threaded && (inSecondPart ? context.IsSecondPartCounterbored : context.IsCounterbored);
            if (kind == 'P')
                hole.Diameter.Value = context.PinHoleDiameter;
            else if (threaded)
            {
                hole.ThreadingMode = PARTITF.CatHoleThreadingMode.catThreadedHoleThreading;
                hole.ThreadDiameter.Value = context.ThreadHoleDiameter;
                // The thread runs the full HoleDepth.
                hole.ThreadDepth.Value = context.HoleDepth;
            }
            else
                hole.Diameter.Value = context.ThroughHoleDiameter;

            if (counterbored)
            {
                hole.Type = PARTITF.CatHoleType.catCounterboredHole;
                hole.HeadDiameter.Value = context.CounterboredHeaderDiameter;
                hole.HeadDepth.Value = context.CounterboredHeaderDepth;
            }

            // The part is updated only after every parameter is set, so each hole rebuilds once
            // with its final shape.
            part.UpdateObject(hole);
            (context.CreatedHoles ??= new List<PARTITF.Hole>()).Add(hole);
            return hole;
        }

        /// <summary>
        /// The point is Origin + x·XDir + y·YDir, with the offsets narrowed to float; with origin
        /// (0,0,0), XDir (1,0,0) and YDir (0,1,0), x 30 and y 15 give (30,15,0).
        /// </summary>
        private static Vector3 PointOf(RectPatternModel frame, double x, double y) =>
            frame.Origin + frame.XDir * (float)x + frame.YDir * (float)y;

        /// <summary>
        /// A part is recorded at most once, and a null part is skipped.
        /// </summary>
        private static void AddOwner(IHoleSetContext context, Part part)
        {
            if (part != null && !context.CreatedHoleOwners.Contains(part))
                context.CreatedHoleOwners.Add(part);
        }

        /// <summary>Pin holes in the pin colour, the others in the thread, counterbored or through-hole colour.</summary>
        private static void Colour(Selection selection, IHoleSetContext context, List<(char Kind, double X, double Y)> placements,
            List<PARTITF.Hole> holes)
        {
            // Pin holes are told apart by their placement kind, and the other holes by their state
            // after creation, so holes and placements must share one order.
            var byColour = holes.Select((h, i) => (Hole: h, Colour: placements[i].Kind == 'P' ? context.PinColor
                : h.ThreadingMode == PARTITF.CatHoleThreadingMode.catThreadedHoleThreading ? context.ThreadColor
                : h.Type == PARTITF.CatHoleType.catCounterboredHole ? context.CounterboredColor
                : context.ThroughHoleColor));
            // Grouping makes one SetColor call for each distinct colour rather than one per hole.
            foreach (var group in byColour.GroupBy(h => h.Colour))
                HoleService.SetColor(selection, group.Select(h => (AnyObject)h.Hole), group.Key);
            // Clearing the selection afterwards leaves none of the new holes selected.
            selection.Clear();
        }

        private static void SetAnimate(string holeType, IHoleSetContext context, bool value)
        {
            // For PH_HP the flag follows IsPHGHPRevers, the same switch GetPlacements uses to pick
            // "HP PH". An unknown type changes nothing, so the finally block cannot throw here.
            switch (holeType)
            {
                case HoleLayoutGroup.PHP: context.IsPHPBtnAnimate = value; break;
                case HoleLayoutGroup.SingleHole: context.IsSingleHoleBtnAnimate = value; break;
                case HoleLayoutGroup.HH: context.IsHHBtnAnimate = value; break;
                case HoleLayoutGroup.HPHHPH: context.IsHPHHPHBtnAnimate = value; break;
                case HoleLayoutGroup.PH_HP when context.IsPHGHPRevers: context.IsHPHPBtnAnimate = value; break;
                case HoleLayoutGroup.PH_HP: context.IsPHPHBtnAnimate = value; break;
                case HoleLayoutGroup.Europ: context.IsEuropBtnAnimate = value; break;
            }
        }
        private static PARTITF.Hole CreateHole(IHoleSetContext context, double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, PARTITF.Hole refHole, bool isMirrored = false)
        {
            return null;
        }
        private static PARTITF.Hole CreateHoleWithPattern(IHoleSetContext vm, double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, PARTITF.Hole refHole, bool isMirrored = false, HoleKind? kind = null, System.Windows.Xaml.Models.RectPatternModel pattern = null, INFITF.Reference target = null)
        {
            return null;
        }

        private static Dictionary<string, Body> GetBodyMap(MECMOD.Part part)
        {
            return null;
        }

        private static Dictionary<string, Body> GetAllBodies(MECMOD.Part part)
        {
            return null;
        }

        private static Body FindBody(MECMOD.Body parent, string name)
        {
            return null;
        }

        private static HoleKind GetHoleKind(bool isThreaded, ref CreateHolesByEdgeAndFaceImpl.HoleSetState state)
        {
            return default(HoleKind);
        }

        private static double GetHoleDiameter(HoleKind kind, ref CreateHolesByEdgeAndFaceImpl.HoleSetState state)
        {
            return 0;
        }

        private static HolePair CreateHolePair(double diameter, double depth, double spacing, int rowCount, int columnCount, double rowSpacing, double columnSpacing, HolePair refHole, [Optional][DefaultParameterValue(false)] bool isMirrored, ref HoleSetState state, ref PlacementInfo placement)
        {
            return null;
        }
        private struct HoleSetState
        {
            public IHoleSetContext Context;
            public bool IsReady;
        }
        private struct PlacementInfo
        {
            public RectPatternModel Pattern;
            public Reference Target;
        }
    }
}
