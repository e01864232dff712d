using INFITF;

using ProductStructureTypeLib;

namespace CatiaAider.Modules.PrdOpModule.Models
{
    /// <summary>
    /// Bir referans parça/örüntü ağaç düğümü.
    /// </summary>
    public class PartPatternNodeModel
    {
        /// <summary>
        /// The null! initializers only silence nullable warnings. All three members stay null until
        /// assigned.
        /// </summary>
        private Product _product = null!;
        private SelectedElement _selectedElement = null!;
        private string _name = null!;

        /// <summary>Referans parça/montaj ürünü.</summary>
        public Product Product { get => _product; set => _product = value; }

        /// <summary>Seçili referans.</summary>
        public SelectedElement SelectedElement { get => _selectedElement; set => _selectedElement = value; }

        /// <summary>Ağaç gösterim adı (parça/örüntü adı).</summary>
        public string Name { get => _name; set => _name = value; }
    }
}
