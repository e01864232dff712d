// Stand-in for CATIA V5 (the host program, not rebuilt): products. A reference product is the root product of its
// document; an instance (made by Products.AddNewComponent/AddExternalComponent) shows its reference's part number,
// children and properties and has its own name and position.
namespace CatiaStandIn;

using System;
using INFITF;
using KnowledgewareTypeLib;
using MECMOD;
using ProductStructureTypeLib;

public class StandInProduct : StandInObject, Product
{
    private readonly StandInProducts _products;
    private readonly StandInParameters _userRefProperties;
    private readonly StandInParameters _parameters;
    private string _partNumber;
    private string _definition = "", _nomenclature = "", _description = "";
    private CatProductSource _source;

    public StandInProduct(string partNumber, StandInProduct reference = null) : base(partNumber)
    {
        _partNumber = partNumber;
        Reference = reference;
        if (reference != null) return;
        _products = new StandInProducts(this);
        _userRefProperties = new StandInParameters(this, "UserRefProperties");
        _parameters = new StandInParameters(this, "Parameters");
    }

    /// <summary>The reference product an instance shows; null for a reference product.</summary>
    public StandInProduct Reference { get; }

    public Product ReferenceProduct => (Product)Reference ?? this;

    public string PartNumber
    {
        get => Reference?.PartNumber ?? _partNumber;
        set
        {
            if (Reference != null) Reference.PartNumber = value;
            else _partNumber = value;
        }
    }

    /// <summary>Reference properties: an instance reads and writes those of its reference.</summary>
    public string Definition { get => (Reference ?? this)._definition; set => (Reference ?? this)._definition = value; }
    public string Nomenclature { get => (Reference ?? this)._nomenclature; set => (Reference ?? this)._nomenclature = value; }
    public string DescriptionRef { get => (Reference ?? this)._description; set => (Reference ?? this)._description = value; }
    public CatProductSource Source { get => (Reference ?? this)._source; set => (Reference ?? this)._source = value; }

    public StandInProducts Products => Reference?.Products ?? _products;
    Products Product.Products => Products;
    public Parameters UserRefProperties => Reference?.UserRefProperties ?? _userRefProperties;
    public Parameters Parameters => Reference?.Parameters ?? _parameters;
    public StandInPosition Position { get; } = new();
    Position Product.Position => Position;
    public int UpdateCount { get; private set; }

    /// <summary>"Part" gives the part of a part document's product; other names come from Items.</summary>
    public object GetTechnologicalObject(string iApplicationType) =>
        iApplicationType == "Part" && (Reference ?? this).Owner is PartDocument doc ? doc.Part : GetItem(iApplicationType);

    public void Update() => UpdateCount++;
}

public class StandInProducts : StandInCollection<Product>, Products
{
    public StandInProducts(StandInProduct owner) : base(owner, "Products") { }

    /// <summary>A new sub-product kept in the same document.</summary>
    public Product AddNewProduct(string iPartNumber = "") => Append(new StandInProduct(iPartNumber) { Name = InstanceName(iPartNumber) });

    /// <summary>A new "Part" or "Product" document in the session, and an instance of it here.</summary>
    public Product AddNewComponent(string iDocumentType, string iPartNumber) =>
        AddExternalComponent(((StandInApplication)Application).Documents.AddHidden(iDocumentType, iPartNumber));

    public Product AddExternalComponent(Document iDocument)
    {
        var reference = iDocument switch
        {
            StandInPartDocument p => p.Product,
            StandInProductDocument p => p.Product,
            _ => throw new ArgumentException("Not a part or product document.", nameof(iDocument))
        };
        return Append(new StandInProduct(null, reference) { Name = InstanceName(reference.PartNumber) });
    }

    private string InstanceName(string partNumber) => $"{partNumber}.{List.FindAll(p => p.PartNumber == partNumber).Count + 1}";
}

/// <summary>Axis components then origin, relative to the parent product; identity by default.</summary>
public class StandInPosition : StandInObject, Position
{
    public double[] Components { get; } = [1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0];

    public void GetComponents(object[] oAxisComponentsArray) => StandInViewpoint3D.Fill(Components, oAxisComponentsArray);

    public void SetComponents(object[] iAxisComponentsArray)
    {
        for (var i = 0; i < 12; i++) Components[i] = Convert.ToDouble(iAxisComponentsArray[i]);
    }
}
