/*
 * Deletes holes from CATIA parts together with every pattern whose copied item is one of those
 * holes. Both entry points gather the holes into one PartHoleGroup per part document. Delete then
 * adds each group's patterns, puts the patterns and holes into the active document's selection,
 * deletes the selection in one call and reports the counts. An element that cannot be selected is
 * logged, left out and not counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Xaml.Service;
using System.Windows.Xaml.Using;
using CatiaInterop.Shared;
using CatiaInterop.Shared.Base;
using INFITF;
using Microsoft.Extensions.DependencyInjection;

#pragma warning disable 714, 169, 414, 649, 1591, 8073, 219, 162, 8625, 612
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public static class DeleteHoleImpl
    {
        /// <summary>Deletes the selected holes with the patterns made of them.</summary>
        public static void DeleteHoleMain(IHoleModifyContext viewModel)
        {
            var document = GetApplication()?.ActiveDocument;
            if (document == null)
            {
                MessageBoxHelper.TipMessage("请先打开文档");
                return;
            }

            var groups = new List<PartHoleGroup>();
            // CATIA selection items are numbered from 1 to Count.
            for (var i = 1; i <= document.Selection.Count; i++)
            {
                var element = document.Selection.Item(i);
                // Elements that are not holes are skipped silently. A hole outside any part is
                // skipped after a tip, because showMessage is true.
                if (element.Value is not PARTITF.Hole hole || GetPartDocument(element, true) is not { } partDocument)
                    continue;
                // Groups are matched by document identity, so holes picked in the same part share
                // one group.
                var group = FindGroup(groups, partDocument);
                if (group == null)
                    groups.Add(group = new PartHoleGroup(partDocument.Part.Name, partDocument));
                group.GetHoles().Add(hole);
            }

            Delete(document.Selection, groups, "请先选择要删除的孔");
        }

        /// <summary>Deletes every hole of the part being worked in (the active part, else the selected element's), with their patterns.</summary>
        public static void DeleteAllHolesMain(IHoleModifyContext viewModel)
        {
            var application = GetApplication();
            var document = application?.ActiveDocument;
            // The active part document comes first; in an assembly the part is taken from the
            // first selected element.
            var partDocument = document as MECMOD.PartDocument
                ?? (document?.Selection.Count > 0 ? GetPartDocument(document.Selection.Item(1), true) : null);
            if (partDocument == null)
            {
                // With a document open but no part found, a tip to pick an element of a part is
                // shown only when the active document is a product.
                if (document != null) GetProductDocument(application, true);
                else MessageBoxHelper.TipMessage("请先打开文档");
                return;
            }

            var group = new PartHoleGroup(partDocument.Part.Name, partDocument);
            // Only holes listed in a body's Shapes are collected.
            group.GetHoles().AddRange(partDocument.Part.Bodies.ToEnumerable<MECMOD.Body>(b => true)
                .SelectMany(b => b.Shapes.ToEnumerable<PARTITF.Hole>(h => true)));
            Delete(document.Selection, new List<PartHoleGroup> { group }, "零件中没有孔");
        }

        private static void Delete(Selection selection, List<PartHoleGroup> groups, string nothingMessage)
        {
            // When there are no holes, only the tip is shown and the selection is left untouched.
            if (groups.Sum(g => g.GetHoleCount()) == 0)
            {
                MessageBoxHelper.TipMessage(nothingMessage);
                return;
            }

            var logService = Global.CurrentServiceProvider?.GetService<ILogService>();
            int holeCount = 0, patternCount = 0;
            // Clearing first means the final Delete removes only what this method adds.
            selection.Clear();
            foreach (var group in groups)
            {
                // The copy is iterated because CollectPattern may append to the same holes list.
                foreach (var hole in group.GetHoles().ToList())
                    FindPatternsOfHole(group.GetDocument().Part, hole).ForEach(p => CollectPattern(p, group.GetPatterns(), group.GetHoles()));
                // Patterns are selected before holes, and a count includes only the elements
                // actually added to the selection.
                patternCount += group.GetPatterns().Count(p => TryAddToSelection(selection, p, logService, group.GetPartName()));
                holeCount += group.GetHoles().Count(h => TryAddToSelection(selection, h, logService, group.GetPartName()));
            }

            // One Delete call removes all patterns and holes of every group together.
            selection.Delete();
            MessageBoxHelper.TipMessage(BuildResultMessage(holeCount, patternCount));
        }

        private static bool TryAddToSelection(Selection selection, object element, ILogService logService, string name)
        {
            // COM and cast errors are logged under the part's name and the element is skipped. Any
            // other exception propagates and stops the deletion before anything is deleted.
            try
            {
                selection.Add((AnyObject)element);
                return true;
            }
            catch (Exception ex) when (IsRecoverableError(ex))
            {
                logService?.Warning($"{(element as AnyObject)?.Name} 无法选中：{ex.Message}", name);
                return false;
            }
        }
        private static List<PARTITF.Pattern> FindPatternsOfHole(MECMOD.Part part, PARTITF.Hole hole)
        {
            // Every body's shapes are scanned for patterns whose ItemToCopy is this hole object.
            return part.Bodies.ToEnumerable<MECMOD.Body>(b => true)
                .SelectMany(b => b.Shapes.ToEnumerable<PARTITF.Pattern>(p => IsPatternValid(p) && PatternContainsHole(p, hole)))
                .ToList();
        }
        /// <summary>
        /// A pattern shared by several holes is stored once, and its copied hole joins the delete
        /// list if it is not there yet.
        /// </summary>
        private static void CollectPattern(PARTITF.Pattern pattern, List<PARTITF.Pattern> patterns, List<PARTITF.Hole> holes)
        {
            if (!patterns.Contains(pattern))
                patterns.Add(pattern);
            if (pattern.ItemToCopy is PARTITF.Hole hole && !holes.Contains(hole))
                holes.Add(hole);
        }
        private static bool IsPatternValid(PARTITF.Pattern pattern)
        {
            return pattern.ItemToCopy != null;
        }
        private static bool PatternContainsHole(PARTITF.Pattern pattern, PARTITF.Hole hole)
        {
            return ReferenceEquals(pattern.ItemToCopy, hole);
        }
        private static PARTITF.Hole GetPatternHole(PARTITF.Pattern pattern, int index)
        {
            return null;
        }
        /// <summary>
        /// The counts are of elements added to the selection, not of elements confirmed deleted.
        /// </summary>
        private static string BuildResultMessage(int holeCount, int patternCount)
        {
            return $"已删除 {holeCount} 个孔、{patternCount} 个阵列";
        }
        private static INFITF.Application GetApplication()
        {
            return CatiaApp.Application;
        }
        private static ProductStructureTypeLib.ProductDocument GetProductDocument(INFITF.Application application, bool showMessage)
        {
            var document = application.ActiveDocument as ProductStructureTypeLib.ProductDocument;
            if (document != null && showMessage)
                MessageBoxHelper.TipMessage("请在产品中选择零件的一个元素");
            return document;
        }
        private static MECMOD.PartDocument GetPartDocument(INFITF.SelectedElement element, bool showMessage)
        {
            // When the element's own document is not a part, as in an assembly, the part document
            // is found through the leaf product's reference product.
            var document = element.Document as MECMOD.PartDocument
                ?? ((element.LeafProduct as ProductStructureTypeLib.Product)?.ReferenceProduct.Parent as object) as MECMOD.PartDocument;
            if (document == null && showMessage)
                MessageBoxHelper.TipMessage($"{element.Value?.Name} 不在零件中");
            return document;
        }
        private static PartHoleGroup FindGroup(List<PartHoleGroup> groups, MECMOD.PartDocument document)
        {
            // Matching is by object identity, not by part name.
            return groups.FirstOrDefault(g => ReferenceEquals(g.GetDocument(), document));
        }
        /// <summary>A COM error about one element; other errors end the deletion.</summary>
        private static bool IsRecoverableError(Exception exception)
        {
            return exception is System.Runtime.InteropServices.COMException or InvalidCastException;
        }
        /// <summary>
        /// Holds one part's holes and patterns. Callers fill the lists through the getters, and
        /// GetHoleCount lets Delete detect an empty request.
        /// </summary>
        private sealed class PartHoleGroup
        {
            private readonly List<PARTITF.Hole> holes;
            private readonly List<PARTITF.Pattern> patterns;
            private readonly string partName;
            private readonly MECMOD.PartDocument document;
            public string GetPartName()
            {
                return partName;
            }
            public MECMOD.PartDocument GetDocument()
            {
                return document;
            }
            public List<PARTITF.Hole> GetHoles()
            {
                return holes;
            }
            public List<PARTITF.Pattern> GetPatterns()
            {
                return patterns;
            }
            public int GetHoleCount()
            {
                return holes.Count;
            }
            public PartHoleGroup(string partName, MECMOD.PartDocument document)
            {
                this.partName = partName;
                this.document = document;
                holes = new List<PARTITF.Hole>();
                patterns = new List<PARTITF.Pattern>();
            }
        }
    }
}
