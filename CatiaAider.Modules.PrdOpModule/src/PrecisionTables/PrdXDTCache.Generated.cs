/*
 * Holds module-wide lookup data in static read-only fields, as flat integer arrays and as jagged
 * row tables whose cells are nullable.
 */
namespace PrecisionTables
{
    internal static class LookupTables
    {
        /// <summary>
        /// Read-only fixes only the array reference, so code can still change the elements.
        /// </summary>
        internal static readonly int[] SmallIntTable;

        /// <summary>
        /// Each row is its own array, so rows may differ in length, and a null cell marks an absent
        /// entry.
        /// </summary>
        internal static readonly double?[][] DoubleRowTableA;

        internal static readonly int[] LargeIntTable;

        internal static readonly int?[][] IntRowTableA;

        internal static readonly int?[][] IntRowTableB;

        internal static readonly int?[][] IntRowTableC;

        internal static readonly int?[][] IntRowTableD;

        internal static readonly int?[][] IntRowTableE;

        internal static readonly int?[][] IntRowTableF;

        internal static readonly int[] IntTableB;

        internal static readonly int?[][] IntRowTableG;

        internal static readonly double?[][] DoubleRowTableB;

        internal static readonly int?[][] IntRowTableH;
    }
}
