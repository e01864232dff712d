// Stand-in for CATIA V5 (the host program, not rebuilt): material catalogs and the material manager, which records
// which material was applied to which part or body.
namespace CatiaStandIn;

using System.Collections.Generic;
using CATMat;
using MECMOD;

public class StandInMaterialFamilies(object owner) : StandInCollection<MaterialFamily>(owner, "Families"), MaterialFamilies
{
    public MaterialFamily Add() => Append(new StandInMaterialFamily(NextName("Family")));
}

public class StandInMaterialFamily : StandInObject, MaterialFamily
{
    public StandInMaterialFamily(string name) : base(name) => Materials = new StandInMaterials(this);

    public StandInMaterials Materials { get; }
    Materials MaterialFamily.Materials => Materials;
}

public class StandInMaterials(object owner) : StandInCollection<Material>(owner, "Materials"), Materials
{
    public Material Add() => Append(new StandInMaterial(NextName("Material")));
}

public class StandInMaterial(string name) : StandInObject(name), Material;

public class StandInMaterialManager : StandInObject, MaterialManager
{
    public StandInMaterialManager() : base("CATMatManagerVBExt") { }

    /// <summary>The material last applied to each part or body.</summary>
    public Dictionary<object, Material> Applied { get; } = new();

    public void ApplyMaterialOnPart(Part iPart, Material iMaterial, int iLinkMode) => Applied[iPart] = iMaterial;
    public void ApplyMaterialOnBody(Body iBody, Material iMaterial, int iLinkMode) => Applied[iBody] = iMaterial;
    public void GetMaterialOnPart(Part iPart, out Material oMaterial) => Applied.TryGetValue(iPart, out oMaterial);
}
