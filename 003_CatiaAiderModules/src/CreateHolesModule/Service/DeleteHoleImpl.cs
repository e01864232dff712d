using System;
using System.Collections.Generic;
using System.Windows.Xaml.Service;
using INFITF;

#pragma warning disable 714, 169, 414, 649, 1591, 8073, 219, 162, 8625, 612
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    /// <summary>
    /// Deletes holes together with the patterns that contain them.
    /// </summary>
    public static class DeleteHoleImpl
    {
        public static void DeleteHoleMain(IHoleModifyContext viewModel)
        {
        }
        public static void DeleteAllHolesMain(IHoleModifyContext viewModel)
        {
        }
        private static bool TryAddToSelection(Selection selection, object element, ILogService logService, string name)
        {
            return true;
        }
        /// <summary>
        /// A hole may belong to more than one pattern, so a list is returned.
        /// </summary>
        private static List<PARTITF.Pattern> FindPatternsOfHole(MECMOD.Part part, PARTITF.Hole hole)
        {
            return null;
        }
        /// <summary>
        /// Returns nothing; the pattern and its holes go into the lists the caller passes in.
        /// </summary>
        private static void CollectPattern(PARTITF.Pattern pattern, List<PARTITF.Pattern> patterns, List<PARTITF.Hole> holes)
        {
        }
        private static bool IsPatternValid(PARTITF.Pattern pattern)
        {
            return true;
        }
        private static bool PatternContainsHole(PARTITF.Pattern pattern, PARTITF.Hole hole)
        {
            return true;
        }
        private static PARTITF.Hole GetPatternHole(PARTITF.Pattern pattern, int index)
        {
            return null;
        }
        private static string BuildResultMessage(int holeCount, int patternCount)
        {
            return null;
        }
        private static INFITF.Application GetApplication()
        {
            return null;
        }
        private static ProductStructureTypeLib.ProductDocument GetProductDocument(INFITF.Application application, bool showMessage)
        {
            return null;
        }
        private static MECMOD.PartDocument GetPartDocument(INFITF.SelectedElement element, bool showMessage)
        {
            return null;
        }
        /// <summary>
        /// Holes are grouped by part document, so a lookup by document finds that part's group.
        /// </summary>
        private static PartHoleGroup FindGroup(List<PartHoleGroup> groups, MECMOD.PartDocument document)
        {
            return null;
        }
        private static bool IsRecoverableError(Exception exception)
        {
            return true;
        }
        /// <summary>
        /// Gathers one part's holes and patterns so they are deleted together. The fields are
        /// readonly, so the lists themselves never change, only their contents.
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
            /// <summary>
            /// Returns the live list, not a copy; adding through it changes this group.
            /// </summary>
            public List<PARTITF.Hole> GetHoles()
            {
                return holes;
            }
            public List<PARTITF.Pattern> GetPatterns()
            {
                return patterns;
            }
            /// <summary>
            /// Counts holes only; patterns are not included.
            /// </summary>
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
