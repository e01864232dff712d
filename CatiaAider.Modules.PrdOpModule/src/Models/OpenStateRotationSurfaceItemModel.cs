using INFITF;

using MECMOD;

using ProductStructureTypeLib;

namespace CatiaAider.Modules.PrdOpModule.Models
{
    /// <summary>
    /// Spot Rotate (yüzeye açılı kopya) için seçim kaydı.
    /// </summary>
    public class OpenStateRotationSurfaceItemModel
    {
        /// <summary>
        /// IsCopied starts false. The null! initializers only silence nullable warnings: every
        /// reference member stays null until assigned.
        /// </summary>
        private bool _isCopied = false;
        private Face _face = null!;
        private Product _instanceProduct = null!;
        private SelectedElement _selectedElement = null!;
        private string _name = null!;
        /// <summary>
        /// The extracted surface's Reference and its object are stored separately, and each must be
        /// set on its own.
        /// </summary>
        private Reference _extractedSurfaceRef = null!;
        private AnyObject _extractedSurfaceObject = null!;

        /// <summary>Referans yüzey.</summary>
        public Face Face { get => _face; set => _face = value; }

        /// <summary>Referans parçanın instance sahibi.</summary>
        public Product InstanceProduct { get => _instanceProduct; set => _instanceProduct = value; }

        /// <summary>CATIA içi seçim nesnesi.</summary>
        public SelectedElement SelectedElement { get => _selectedElement; set => _selectedElement = value; }

        /// <summary>Ağaç gösterim adı (instance adı).</summary>
        public string Name { get => _name; set => _name = value; }

        /// <summary>Extract edilen yüzeyin referansı.</summary>
        public Reference ExtractedSurfaceRef { get => _extractedSurfaceRef; set => _extractedSurfaceRef = value; }

        /// <summary>Extract edilen yüzey nesnesi.</summary>
        public AnyObject ExtractedSurfaceObject { get => _extractedSurfaceObject; set => _extractedSurfaceObject = value; }

        /// <summary>Gerçek kopya üretildi mi?</summary>
        public bool IsCopied { get => _isCopied; set => _isCopied = value; }
    }
}
