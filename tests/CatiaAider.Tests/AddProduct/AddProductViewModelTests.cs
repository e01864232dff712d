using System.Linq;
using CatiaAider.Modules.AddProductModule.ViewModels;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using ProductStructureTypeLib;
using Xunit;

namespace CatiaAider.Tests.AddProduct;

// The add-product page: nodes added under the selected product of a stand-in CATIA session.
public class AddProductViewModelTests
{
    private readonly StandInApplication _app = new();
    private readonly StandInProduct _root;
    private readonly AddProductViewModel _vm;

    public AddProductViewModelTests()
    {
        _root = ((StandInProductDocument)_app.Documents.Add("Product")).Product;
        _root.PartNumber = "A100-00";
        _vm = new AddProductViewModel(new Catia { App = _app });
        _vm.FinalAction();
    }

    /// <summary>
    /// Reads one level only, in the order Products enumerates. The second product's own children
    /// need a second call, as below.
    /// </summary>
    private static string[] PartNumbers(Product product) => product.Products.Cast<Product>().Select(p => p.PartNumber).ToArray();

    [Fact]
    public void AddProduct_AddsCountSubProducts_NamedFromFatherPrefixIndexSuffix_WithPartsInEach()
    {
        // Trace for the expected names: "A100-00" loses its last 3 characters and becomes "A100".
        // The link "-", prefix "P", index and suffix "X" are then appended. The index " 5" still
        // counts from 5, so 2 products give 5 and 6. Each sub part takes its father's full name,
        // "-", its own index from 1 and suffix "S".
        _vm.DeleteCharNumber_AddProduct_RapidAddProduct = "3";
        _vm.LinkChar_AddProduct_RapidAddProduct = "-";
        _vm.Prefix_AddProduct_RapidAddProduct = "P";
        _vm.Suffix_AddProduct_RapidAddProduct = "X";
        _vm.ProductCount_AddProduct_RapidAddProduct = "2";
        _vm.InitialIndex_AddProduct_RapidAddProduct = " 5";
        _vm.PartCountInSubPrd_AddProduct_RapidAddProduct = "2";
        _vm.InitialIndexSubPart_AddProduct_RapidAddProduct = "1";
        _vm.SuffixSubPart_AddProduct_RapidAddProduct = "S";

        _vm.AddProductCommand.Execute();

        Assert.Equal(["A100-P5X", "A100-P6X"], PartNumbers(_root));
        var second = _root.Products.Item(2);
        Assert.Equal(["A100-P6X-1S", "A100-P6X-2S"], PartNumbers(second));
        // A sub product is backed by a product document and each of its parts by a part document.
        Assert.IsType<StandInProductDocument>(((StandInProduct)second).Reference.Owner);
        Assert.IsType<StandInPartDocument>(((StandInProduct)second.Products.Item(1)).Reference.Owner);
    }

    [Fact]
    public void AddProduct_WithPartsInEachOn_AndNoPartCount_AddsNothing()
    {
        _vm.DeleteCharNumber_AddProduct_RapidAddProduct = "0";
        _vm.ProductCount_AddProduct_RapidAddProduct = "2";
        _vm.InitialIndex_AddProduct_RapidAddProduct = "1";
        _vm.InitialIndexSubPart_AddProduct_RapidAddProduct = "1";

        // The error goes to the popup (or escapes where no popup service is registered).
        Record.Exception(() => _vm.AddProductCommand.Execute());

        // Record.Exception lets the test pass whether the failure is shown or thrown; only the
        // absence of new children is checked.
        Assert.Empty(PartNumbers(_root));
    }

    [Fact]
    public void AddPart_GoesUnderTheSelectedProduct_WithoutFatherName()
    {
        // The selected "Sub" becomes the parent, so the root still has Sub as its only child
        // afterwards.
        var selected = _root.Products.AddNewProduct("Sub");
        _app.ActiveDocument.Selection.Add(selected);
        _vm.PartCount_AddPart_RapidAddProduct = "3";
        _vm.InitialIndex_AddPart_RapidAddProduct = "8";
        _vm.Prefix_AddPart_RapidAddProduct = "Q";

        _vm.AddPartCommand.Execute();

        // No father name, no link and no suffix: prefix "Q" plus indexes 8, 9 and 10.
        Assert.Equal(["Q8", "Q9", "Q10"], PartNumbers(selected));
        Assert.Equal(["Sub"], PartNumbers(_root));
    }

    [Fact]
    public void CustomNodes_OnePerLine_TypeFromFlagOrCommand()
    {
        _vm.NumberOfCharToRemoveOfFatherPartNumber = "2";
        // Blank lines are dropped and spaces trimmed, leaving "_Frame" and "_Cover". The father
        // "A100-00" minus 2 characters gives "A100-", hence "A100-_Frame".
        _vm.NewNodeSuffixTextList = "_Frame\r\n\r\n _Cover \n";
        _vm.IsNewNodeTypeIsProduct = false;

        _vm.AddCustomizNodeCommand.Execute();
        _vm.IsWithFatherProductName = false;
        // With the node-type flag false, the first command makes parts. This command makes
        // products whatever the flag says, and without the father name the bare lines become the
        // names.
        _vm.AddCustomizProductCommand.Execute();

        Assert.Equal(["A100-_Frame", "A100-_Cover", "_Frame", "_Cover"], PartNumbers(_root));
        var types = _root.Products.Cast<StandInProduct>().Select(p => p.Reference.Owner.GetType().Name);
        Assert.Equal(["StandInPartDocument", "StandInPartDocument", "StandInProductDocument", "StandInProductDocument"], types);
    }
}
