/*
 * Holds one node of the product tree read from CATIA. It keeps the live COM Product and Document,
 * naming data such as part number and instance name, and links to its parent and its children.
 * Display flags, a property list and an image hang off the same node. GetProductInfoTree matches
 * nodes by their Product and InstanceName and rewrites LayerIndex and the parent fields when a
 * node is reused.
 */
using INFITF;
using ProductStructureTypeLib;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace System.Windows.Xaml.Models.Demo
{
    public partial class ProductInfoBase
    {
        public enum DocTypes
        {
            ProductDocument, PartDocument, ComponentOrCgr, Unkown
        }
        DocTypes docType;

        public DocTypes DocType
        {
            get
            {
                return docType;
            }
            set => docType = value;
        }

        /// <summary>
        /// These flags start true, so a new node counts as shown, activated and having sub-products
        /// until something sets them otherwise.
        /// </summary>
        bool iShow = true;

        public bool IsShow
        {
            get => iShow;
            set => iShow = value;
        }

        bool isActivate = true;
        public bool IsActivate
        {
            get => isActivate;
            set => isActivate = value;
        }

        bool isHaveSubProduct = true;
        public bool IsHaveSubProduct
        {
            get => isHaveSubProduct;
            set => isHaveSubProduct = value;
        }
        bool isPartNumberEqualFileName = true;
        public bool IsPartNumberEqualFileName
        {
            get => isPartNumberEqualFileName;
            set => isPartNumberEqualFileName = value;
        }


        string partNumber;

        public virtual string PartNumber
        {
            get => partNumber;
            set => partNumber = value;
        }


        string instanceName;

        /// <summary>
        /// GetProductInfoTree compares this with the COM product's Name when looking for reusable
        /// nodes.
        /// </summary>
        public string InstanceName
        {
            get => instanceName;
            set => instanceName = value;
        }

        string fullName;

        public string FullName
        {
            get => fullName;
            set => fullName = value;
        }
        string fileNameWithoutExtension;

        public string FileNameWithoutExtension
        {
            get => fileNameWithoutExtension;
            set => fileNameWithoutExtension = value;
        }
        string fileName;

        public string FileName
        {
            get => fileName;
            set => fileName = value;
        }

        /// <summary>
        /// The live COM object. GetProductInfoTree finds reusable nodes by comparing this
        /// reference.
        /// </summary>
        ProductStructureTypeLib.Product product;

        public ProductStructureTypeLib.Product Product
        {
            get => product;
            set => product = value;
        }

        /// <summary>
        /// Child nodes. GetProductInfoTree appends each child that could be read and leaves reused
        /// nodes' existing children in place.
        /// </summary>
        ObservableCollection<ProductInfoBase> productInfos;

        public ObservableCollection<ProductInfoBase> ProductInfos
        {
            get => productInfos;
            set => productInfos = value;
        }
        string docPath;

        public string DocPath
        {
            get => docPath;
            set => docPath = value;
        }

        string parentPartNumber;

        public string ParentPartNumber
        {
            get => parentPartNumber;
            set => parentPartNumber = value;
        }
        string parentDocPath;

        public string ParentDocPath
        {
            get => parentDocPath;
            set => parentDocPath = value;
        }
        INFITF.Document doc;

        public INFITF.Document Doc
        {
            get => doc;
            set => doc = value;
        }
        /// <summary>
        /// A parent whose value here is "CATProcess" passes its own PartNumber to children as
        /// ParentPartNumber.
        /// </summary>
        string extensionName;

        public string ExtensionName
        {
            get => extensionName;
            set => extensionName = value;
        }
        ProductStructureTypeLib.Product parentProduct;

        public ProductStructureTypeLib.Product ParentProduct
        {
            get => parentProduct;
            set => parentProduct = value;
        }

        /// <summary>
        /// Depth in the tree, set from the traversal. When a node is reused it may be rewritten as
        /// maxLayer minus its stored value.
        /// </summary>
        int layerIndex;

        public int LayerIndex
        {
            get => layerIndex;
            set => layerIndex = value;
        }

        /// <summary>
        /// Set when the node is built or re-parented during traversal.
        /// </summary>
        ProductInfoBase parentProductInfo;

        public ProductInfoBase ParentProductInfo
        {
            get => parentProductInfo;
            set => parentProductInfo = value;
        }
        int count;

        public int Count
        {
            get => count;
            set => count = value;
        }

        int propertyCount;

        public int PropertyCount
        {
            get => propertyCount;
            set => propertyCount = value;
        }

        List<PropertyKeyValue> propertyKeyValues;

        public virtual List<PropertyKeyValue> PropertyKeyValues
        {
            get => propertyKeyValues;
            set => propertyKeyValues = value;
        }

        /// <summary>
        /// The copy is shallow. It shares ProductInfos, PropertyKeyValues, Product, Doc and
        /// ProductImage with the original, so changing any of those through one object shows
        /// through the other.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object Clone()
        {
            var cloned = (ProductInfoBase)this.MemberwiseClone();
            return cloned;
        }



        /// <summary>
        /// A WPF BitmapImage, so it belongs to the thread that created it unless it is frozen.
        /// </summary>
        BitmapImage productImage;

        public BitmapImage ProductImage
        {
            get => productImage;
            set => productImage = value;
        }
    }
}
