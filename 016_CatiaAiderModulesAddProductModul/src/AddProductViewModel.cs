using Prism.Commands;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
namespace CatiaAider.Modules.AddProductModule.ViewModels;

/// <summary>
/// Counts, indexes and the character-removal amount are strings, so any string can be assigned and
/// callers must parse them before use. The rule attributes only mark them for checking.
/// </summary>
public class AddProductViewModel : MyBindableBase
{
	/// <summary>
	/// Each command stays null until assigned. A binding to a null command leaves its button
	/// without an action.
	/// </summary>
	public DelegateCommand AddCustomizNodeCommand { get; set; }

	public DelegateCommand GetPartNumberCommand { get; set; }

	public DelegateCommand AddPartCommand { get; set; }

	public DelegateCommand AddProductCommand { get; set; }

	public DelegateCommand AddCustomizPartCommand { get; set; }

	public DelegateCommand AddCustomizProductCommand { get; set; }

	public DelegateCommand CreateDirectoryFromExcelFileCommand { get; set; }

	public DelegateCommand OpenStandardExcelFilePathCommand { get; set; }

	public DelegateCommand CreateProductFromExcelCommand { get; set; }

	public bool IsNewNodeTypeIsProduct { get; set; } = true;

	public string NewNodeSuffixTextList { get; set; }

	public bool IsWithFatherProductName { get; set; } = true;

	[NotEmptyRule]
	[NumberRule]
	public string NumberOfCharToRemoveOfFatherPartNumber { get; set; }

	public bool IsAddProductBtnAnimate { get; set; } = true;

	public bool IsAddPartBtnAnimate { get; set; } = true;

	public bool IsCreateDirectoryFromExcelFileBtnAnimate { get; set; } = true;

	public bool IsCreateProductFromExcelBtnAnimate { get; set; } = true;

	public bool IsAddCustomizProducttBtnAnimate { get; set; } = true;

	public bool IsAddCustomizPartBtnAnimate { get; set; } = true;

	[NotEmptyRule]
	[NumberRule]
	public string PartCountInSubPrd_AddProduct_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string DeleteCharNumber_AddProduct_RapidAddProduct { get; set; }

	/// <summary>
	/// The prefix, suffix and joining-character fields carry no NotEmptyRule, unlike the numeric
	/// fields beside them.
	/// </summary>
	[StringNotContainInvalidRule]
	[StringNotChineseRule]
	public string SuffixSubPart_AddProduct_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string LinkChar_AddProduct_RapidAddProduct { get; set; }

	/// <summary>
	/// This flag and the other bool settings start true, so those options are on when the screen
	/// opens.
	/// </summary>
	public bool IsAddPartInEachProduct { get; set; } = true;

	[NotEmptyRule]
	[NumberRule]
	public string InitialIndexSubPart_AddProduct_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string ProductCount_AddProduct_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string InitialIndex_AddProduct_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string Prefix_AddProduct_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string Suffix_AddProduct_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string PartCount_AddPart_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string InitialIndex_AddPart_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string Prefix_AddPart_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string Suffix_AddPart_RapidAddProduct { get; set; }
}
