/*
 * Adds products and parts under a CATIA product, naming each from the bound text fields.
 * FinalAction wires each command to one of three builders. AddProducts and AddParts make numbered
 * series; AddCustomizNodes makes one node per line of free text. Each builder starts from
 * SelectedProduct and parses its numeric fields with Number before it adds anything.
 */
using System;
using CatiaInterop.Shared.Interfaces;
using Prism.Commands;
using ProductStructureTypeLib;
using System.Windows.Xaml.Mvvm;
using System.Windows.Xaml.Mvvm.ValidatesOnDataErrors;
namespace CatiaAider.Modules.AddProductModule.ViewModels;

public class AddProductViewModel : MyBindableBase
{
	/// <summary>
	/// Read on every command run, so each run uses whichever document is active at that moment; a
	/// null App makes SelectedProduct throw.
	/// </summary>
	private readonly ICatia _catia;

	public AddProductViewModel(ICatia catia)
	{
		_catia = catia;
		ViewName = "AddProductView";
	}

	public override void FinalAction()
	{
		// Until this runs, every command property is null, because the constructor assigns none of
		// them. The lambdas capture this, so the custom-node command reads IsNewNodeTypeIsProduct
		// when it is clicked, not when it is built.
		AddProductCommand = new DelegateCommand(() => ExcuteAction(AddProducts));
		AddPartCommand = new DelegateCommand(() => ExcuteAction(AddParts));
		AddCustomizNodeCommand = new DelegateCommand(() => ExcuteAction(() => AddCustomizNodes(IsNewNodeTypeIsProduct)));
		AddCustomizPartCommand = new DelegateCommand(() => ExcuteAction(() => AddCustomizNodes(false)));
		AddCustomizProductCommand = new DelegateCommand(() => ExcuteAction(() => AddCustomizNodes(true)));
	}

	/// <summary>
	/// ProductCount sub-products under the selected product, named [father part number less
	/// DeleteCharNumber characters + LinkChar] + Prefix + index + Suffix; with IsAddPartInEachProduct,
	/// PartCountInSubPrd parts in each, named product + LinkChar + index + SuffixSubPart.
	/// </summary>
	private void AddProducts()
	{
		var father = SelectedProduct();
		var head = IsWithFatherProductName ? FatherPartNumber(father, DeleteCharNumber_AddProduct_RapidAddProduct) + LinkChar_AddProduct_RapidAddProduct : "";
		// All numeric fields are parsed before the loop, so a bad value throws before any
		// component is added.
		int count = Number(ProductCount_AddProduct_RapidAddProduct), start = Number(InitialIndex_AddProduct_RapidAddProduct);
		int parts = IsAddPartInEachProduct ? Number(PartCountInSubPrd_AddProduct_RapidAddProduct) : 0,
			subStart = IsAddPartInEachProduct ? Number(InitialIndexSubPart_AddProduct_RapidAddProduct) : 0;
		for (int i = 0; i < count; i++)
		{
			// Example: head "ASM-" (link "_" included), prefix "P", empty suffix, start 1 and
			// count 2 give "ASM-_P1" and "ASM-_P2". A count of zero or less adds nothing.
			var product = father.Products.AddNewComponent("Product", head + Prefix_AddProduct_RapidAddProduct + (start + i) + Suffix_AddProduct_RapidAddProduct);
			for (int j = 0; j < parts; j++)
				product.Products.AddNewComponent("Part", product.PartNumber + LinkChar_AddProduct_RapidAddProduct + (subStart + j) + SuffixSubPart_AddProduct_RapidAddProduct);
		}
	}

	/// <summary>PartCount parts under the selected product, named Prefix + index + Suffix.</summary>
	private void AddParts()
	{
		var father = SelectedProduct();
		int count = Number(PartCount_AddPart_RapidAddProduct), start = Number(InitialIndex_AddPart_RapidAddProduct);
		for (int i = 0; i < count; i++)
			father.Products.AddNewComponent("Part", Prefix_AddPart_RapidAddProduct + (start + i) + Suffix_AddPart_RapidAddProduct);
	}

	/// <summary>
	/// One node per line of NewNodeSuffixTextList under the selected product, named [father part
	/// number less NumberOfCharToRemoveOfFatherPartNumber characters] + the line.
	/// </summary>
	private void AddCustomizNodes(bool isProduct)
	{
		var father = SelectedProduct();
		var head = IsWithFatherProductName ? FatherPartNumber(father, NumberOfCharToRemoveOfFatherPartNumber) : "";
		// TrimEntries also strips the '\r' of Windows line endings. Blank lines are dropped, and a
		// null list adds nothing, so "A\r\n\r\nB" yields "A" and "B".
		foreach (var suffix in (NewNodeSuffixTextList ?? "").Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
			father.Products.AddNewComponent(isProduct ? "Product" : "Part", head + suffix);
	}

	/// <summary>The product selected in the active document, else its root product.</summary>
	private Product SelectedProduct()
	{
		var document = _catia.App?.ActiveDocument ?? throw new InvalidOperationException("CATIA has no active document.");
		// Selection items are numbered from 1, and only the first is checked. A first item that is
		// not a Product falls through to the root product.
		if (document.Selection.Count > 0 && document.Selection.Item(1).Value is Product selected) return selected;
		// A document that is not a ProductDocument has no root to fall back to, so this throws.
		return (document as ProductDocument)?.Product ?? throw new InvalidOperationException("Select a product.");
	}

	private static string FatherPartNumber(Product father, string charsToRemove) =>
		father.PartNumber[..Math.Max(0, father.PartNumber.Length - Number(charsToRemove))];

	/// <summary>
	/// int.Parse throws on null, non-numeric or out-of-range text. No range check is made.
	/// </summary>
	private static int Number(string text) => int.Parse(text);

	public DelegateCommand AddCustomizNodeCommand { get; set; }

	public DelegateCommand GetPartNumberCommand { get; set; }

	public DelegateCommand AddPartCommand { get; set; }

	public DelegateCommand AddProductCommand { get; set; }

	public DelegateCommand AddCustomizPartCommand { get; set; }

	public DelegateCommand AddCustomizProductCommand { get; set; }

	public DelegateCommand CreateDirectoryFromExcelFileCommand { get; set; }

	public DelegateCommand OpenStandardExcelFilePathCommand { get; set; }

	public DelegateCommand CreateProductFromExcelCommand { get; set; }

	/// <summary>
	/// Read only by AddCustomizNodeCommand; the part and product variants pass a fixed kind.
	/// </summary>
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

	[StringNotContainInvalidRule]
	[StringNotChineseRule]
	public string SuffixSubPart_AddProduct_RapidAddProduct { get; set; }

	[StringNotChineseRule]
	[StringNotContainInvalidRule]
	public string LinkChar_AddProduct_RapidAddProduct { get; set; }

	/// <summary>
	/// When false, AddProducts does not parse the sub-part count and start fields, so their text is
	/// not read.
	/// </summary>
	public bool IsAddPartInEachProduct { get; set; } = true;

	[NotEmptyRule]
	[NumberRule]
	public string InitialIndexSubPart_AddProduct_RapidAddProduct { get; set; }

	[NotEmptyRule]
	[NumberRule]
	public string ProductCount_AddProduct_RapidAddProduct { get; set; }

	/// <summary>
	/// Added to the loop counter, so the first product gets this index and later ones count up by
	/// one.
	/// </summary>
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

	/// <summary>
	/// Works the same way for AddParts: part i gets this value plus i.
	/// </summary>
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
