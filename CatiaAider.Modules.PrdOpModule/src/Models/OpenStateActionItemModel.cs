using INFITF;

using MECMOD;

using ProductStructureTypeLib;


namespace CatiaAider.Modules.PrdOpModule.Models
{
    /// <summary>
    /// Tam-parça kopyalama (Spot Copy) için seçim kaydı.
    /// </summary>
    public class OpenStateActionItemModel
    {
        /// <summary>
        /// A new item has IsCopied false and IsPart true.
        /// </summary>
        private bool _isCopied = false;
        /// <summary>
        /// The null! initializers only silence nullable warnings. Product, InstanceProduct,
        /// SelectedElement and Name stay null until assigned, and Body is the only member declared
        /// nullable.
        /// </summary>
        private Product _product = null!;
        private Body? _body = null;
        private Product _instanceProduct = null!;
        private SelectedElement _selectedElement = null!;
        private string _name = null!;
        private bool _isPart = true;

        /// <summary>Referans parça, parça mı yoksa montaj mı?</summary>
        public bool IsPart { get => _isPart; set => _isPart = value; }

        /// <summary>Referans modeli kökü.</summary>
        public Product Product { get => _product; set => _product = value; }

        /// <summary>Parçanın kendine ait gövdesi (PartBody).</summary>
        public Body? Body { get => _body; set => _body = value; }

        /// <summary>Örüntüye eklenmiş instance product.</summary>
        public Product InstanceProduct { get => _instanceProduct; set => _instanceProduct = value; }

        /// <summary>Referans parça seçimi (CATIA içi seçim nesnesi).</summary>
        public SelectedElement SelectedElement { get => _selectedElement; set => _selectedElement = value; }

        /// <summary>Ağaç gösterim adı (instance adı).</summary>
        public string Name { get => _name; set => _name = value; }

        /// <summary>Gerçek kopya üretildi mi?</summary>
        public bool IsCopied { get => _isCopied; set => _isCopied = value; }
    }
}
