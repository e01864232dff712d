/*
 * Holds the display-side view of a product node: background colors as strings, expand state,
 * image, property list and the live Product. The setters write fields directly and do not call
 * SetProperty, so bound views see a change only if PropertyChanged is raised separately. The
 * Product reference is excluded from JSON serialization, while the other public values serialize
 * as plain data.
 */
using CatiaAider.Shared;
using INFITF;
using ProductStructureTypeLib;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace System.Windows.Xaml.Models.Demo
{
    public partial class ProductInfoDTOBase
    {

        string treeBackGround;

        public string TreeBackGround
        {
            get => treeBackGround;
            set => treeBackGround = value;
        }
        BitmapImage productImage;

        public BitmapImage ProductImage
        {
            get => productImage;
            set => productImage = value;
        }

        string treeTextBackGround;

        public string TreeTextBackGround
        {
            get => treeTextBackGround;
            set => treeTextBackGround = value;
        }
        string partOrProduct;

        public virtual string PartOrProduct
        {
            get => partOrProduct;
            set => partOrProduct = value;
        }


        /// <summary>
        /// Holds a string, not a boolean, in spite of its name.
        /// </summary>
        string isHavePropertyColor;

        public string IsHavePropertyColor
        {
            get => isHavePropertyColor;
            set => isHavePropertyColor = value;
        }

        /// <summary>
        /// The expand state of the tree view item. Setting it raises no notification.
        /// </summary>
        bool isExpand;

        public bool IsExpand
        {
            get => isExpand;
            set => isExpand = value;
        }


        /// <summary>
        /// An ObservableCollection here, unlike the List in ProductInfoBase, so a bound list sees
        /// adds and removes.
        /// </summary>
        ObservableCollection<PropertyKeyValue> propertyKeyValues;

        public ObservableCollection<PropertyKeyValue> PropertyKeyValues
        {
            get => propertyKeyValues;
            set => propertyKeyValues = value;
        }


        int propertyCount;

        public int PropertyCount
        {
            get => propertyCount;
            set => propertyCount = value;
        }

        ProductStructureTypeLib.Product product;

        [Newtonsoft.Json.JsonIgnore] // a CATIA object, not data
        public ProductStructureTypeLib.Product Product
        {
            get => product;
            set => product = value;
        }
        /// <summary>
        /// Serialized along with the other plain values, unlike Product.
        /// </summary>
        string fullName;

        public string FullName
        {
            get => fullName;
            set => fullName = value;
        }
    }
}
