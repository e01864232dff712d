using CatiaAider.Modules.BoltInsertModule.ViewModels;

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
        public double NominalDiameter => DataUtils.Number(Specification);
    }

    /// <summary>What is placed on a bolt besides it.</summary>
    public enum NutWasherComponentType
    {
        Nut,
        Washer,
        Shim
    }
}
