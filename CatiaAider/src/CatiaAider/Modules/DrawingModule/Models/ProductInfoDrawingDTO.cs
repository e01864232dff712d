using System.Collections.ObjectModel;
using System.Windows.Xaml.Models.Demo;
using MECMOD;

namespace CatiaAider.Modules.DrawingModule.Models;

/// <summary>
/// 产品资料数据传输对象
/// </summary>
public class ProductInfoDrawingDTO : ProductInfoDTOBase,
	IProductInfoDTOBase<ProductInfoDrawingDTO>
{
	private ProjectModel _projectModel;
	/// <summary>
	/// The orientation is kept as text, not bool, and starts as "无".
	/// </summary>
	private string _isDrawingOrentation = "无";
	/// <summary>  
	/// 子节点是否需要绘制  
	/// </summary>  
	private bool _isDrawSub;
	private bool _isMirror;
	private int _mirrorCount;
	private ObservableCollection<ProductInfoDrawingDTO> _productInfoDTOs;
	private string _parentPartNumber;
	private IProductInfoDTOBase<ProductInfoDrawingDTO> _parentProductInfo;
	private string _partNumber;
	private bool _isItemSelected;
	/// <summary>
	/// Quantity is kept as text and starts as "0".
	/// </summary>
	private string _quantity = "0";
	private string _isDrawSubVisibility;
	private int _count;

	/// <summary>
	/// The display copy of a tree node; its children are added by the caller (DrawingViewModel.ConvertProductInfoToDTO).
	/// </summary>
	public ProductInfoDrawingDTO(ProductInfoBase productInfo)
	{
		Product = productInfo.Product;
		FullName = productInfo.FullName;
		_partNumber = productInfo.PartNumber;
		_parentPartNumber = productInfo.ParentPartNumber;
		ProductName = productInfo.InstanceName;
		_count = productInfo.Count;
		_quantity = productInfo.Count.ToString();
		PropertyKeyValues = new(productInfo.PropertyKeyValues ?? []);
		PropertyCount = PropertyKeyValues.Count;
		_productInfoDTOs = new();
	}

	/// <summary>ParentProductInfo under the name the tree code reads.</summary>
	public ProductInfoDrawingDTO Parent
	{
		get => (ProductInfoDrawingDTO)_parentProductInfo;
		set => _parentProductInfo = value;
	}

	/// <summary>ProductInfoDTOs under the name the tree code reads.</summary>
	public ObservableCollection<ProductInfoDrawingDTO> Children => _productInfoDTOs;

	/// <summary>The node's number in the tree: "" for the root, ".2.1" for the root's second child's first child.</summary>
	public string Prefix { get; set; }

	/// <summary>The instance name of the product.</summary>
	public string ProductName { get; set; }

	/// <summary>
	/// Only IsDrawSub, IsMirror, MirrorCount, PartNumber, IsItemSelected and Quantity raise change
	/// notification; the other setters write the field directly, so bindings do not refresh when
	/// those change.
	/// </summary>
	public ProjectModel ProjectModel
	{
		get => _projectModel;
		set => _projectModel = value;
	}

	/// <summary>
	/// 图纸方向 是否_是上下视图_是为是 否为否_是左右 左视图和右视图做交换
	/// </summary>
	public string IsHaveDrawingOrentationColor
	{
		get => _isDrawingOrentation;
		set => _isDrawingOrentation = value;
	}

	public bool IsDrawSub
	{
		get => _isDrawSub;
		set
		{
			SetProperty(ref _isDrawSub, value);
		}
	}

	public string IsDrawSubVisibility
	{
		get => _isDrawSubVisibility;
		set => _isDrawSubVisibility = value;
	}

	public int Count
	{
		get => _count;
		set => _count = value;
	}
	public bool IsMirror
	{
		get => _isMirror;
		set
		{
			SetProperty(ref _isMirror, value);
		}
	}
	public int MirrorCount
	{
		get => _mirrorCount;
		set
		{
			SetProperty(ref _mirrorCount, value);
		}
	}
	/// <summary>
	/// Children and ParentProductInfo are set separately; assigning one does not update the other.
	/// </summary>
	public ObservableCollection<ProductInfoDrawingDTO> ProductInfoDTOs
	{
		get => _productInfoDTOs;
		set => _productInfoDTOs = value;
	}
	public string ParentPartNumber
	{
		get => _parentPartNumber;
		set => _parentPartNumber = value;
	}
	public IProductInfoDTOBase<ProductInfoDrawingDTO> ParentProductInfo
	{
		get => _parentProductInfo;
		set => _parentProductInfo = value;
	}
	public string PartNumber
	{
		get => _partNumber;
		set
		{
			SetProperty(ref _partNumber, value);
		}
	}

	public bool IsItemSelected
	{
		get => _isItemSelected;
		set
		{
			SetProperty(ref _isItemSelected, value);
		}
	}

	public string Quantity
	{
		get => _quantity;
		set
		{
			SetProperty(ref _quantity, value);
		}
	}
}
