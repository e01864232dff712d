using System.Globalization;
using System.Linq;

namespace CatiaAider.Modules.BoltInsertModule.Models
{
    /// <summary>
    /// One row of the (new) bolt library workbook: the bolt's specification (e.g. "M8"), type, length and its
    /// model file, RootPath + Suffix (e.g. "D:\Bolts\M8x30" + ".CATPart").
    /// </summary>
    public class NewBoltLibRecord
    {
        public string Specification { get; set; }

        public string Type { get; set; }

        public double Length { get; set; }

        public string RootPath { get; set; }

        public string Suffix { get; set; }

        public string ModelPath => (RootPath ?? "") + (Suffix ?? "");

        /// <summary>The nominal diameter read from the specification ("M8" → 8); 0 when it has none.</summary>
        public double NominalDiameter
        {
            get
            {
                var digits = new string((Specification ?? "").SkipWhile(c => !char.IsDigit(c)).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
                return double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
            }
        }
    }

    /// <summary>What is placed on a bolt besides it.</summary>
    public enum NutWasherComponentType
    {
        Nut,
        Washer,
        Shim
    }
}
