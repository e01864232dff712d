// Stand-in for CATIA V5's ProductStructureTypeLib type library (products, product documents).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace ProductStructureTypeLib;

using INFITF;
using KnowledgewareTypeLib;

public interface Product : AnyObject
{
    string PartNumber { get; set; }
    string Definition { get; set; }
    string Nomenclature { get; set; }
    string DescriptionRef { get; set; }
    CatProductSource Source { get; set; }
    Products Products { get; }
    Product ReferenceProduct { get; }
    Parameters UserRefProperties { get; }
    Parameters Parameters { get; }
    Position Position { get; }
    object GetTechnologicalObject(string iApplicationType);
    void Update();
}

public enum CatProductSource
{
    catProductSourceUnknown,
    catProductMade,
    catProductBought
}

public interface Products : Collection
{
    Product Item(object iIndex);
    Product AddNewProduct(string iPartNumber = "");
    Product AddNewComponent(string iDocumentType, string iPartNumber);
    Product AddExternalComponent(Document iDocument);
    void Remove(object iIndex);
}

public interface ProductDocument : Document
{
    Product Product { get; }
}

/// <summary>12 components: X, Y and Z axes, then the origin, relative to the parent product.</summary>
public interface Position : AnyObject
{
    void GetComponents(object[] oAxisComponentsArray);
    void SetComponents(object[] iAxisComponentsArray);
}
