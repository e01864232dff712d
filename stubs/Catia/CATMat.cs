// Stand-in for CATIA V5's CATMat type library (material catalogs and the material manager).
// Interfaces only; the in-memory classes behind them are in StandIn/.
namespace CATMat;

using INFITF;

public interface MaterialDocument : Document
{
    MaterialFamilies Families { get; }
}

public interface MaterialFamilies : Collection
{
    MaterialFamily Item(object iIndex);
    MaterialFamily Add();
}

public interface MaterialFamily : AnyObject
{
    Materials Materials { get; }
}

public interface Materials : Collection
{
    Material Item(object iIndex);
    Material Add();
}

public interface Material : AnyObject { }

/// <summary>Reached through Part.GetItem("CATMatManagerVBExt"); iLinkMode 0 copies, 1 links.</summary>
public interface MaterialManager : AnyObject
{
    void ApplyMaterialOnPart(MECMOD.Part iPart, Material iMaterial, int iLinkMode);
    void ApplyMaterialOnBody(MECMOD.Body iBody, Material iMaterial, int iLinkMode);
    void GetMaterialOnPart(MECMOD.Part iPart, out Material oMaterial);
}
