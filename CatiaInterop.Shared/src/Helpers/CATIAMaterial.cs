/*
 * Opens a material catalog in the running CATIA session once, when the object is constructed, and
 * caches four materials found under the names Steel, Aluminium, Copper and Nylon.
 * SetMaterialToProduct finds the part behind a product, picks one cached material by exact name
 * and applies it through the part's material manager. When asked, it then reads the part's
 * material back and applies that to every body. Failures on the apply path go to the optional
 * callback as an exception or null, plus a name or message, and are not thrown. The constructor
 * reports nothing, so check IsGetMaterialSucess after constructing.
 */
using CATMat;
using MECMOD;
using Microsoft.VisualBasic;
using ProductStructureTypeLib;
using System;
using System.IO;

namespace CatiaInterop.Shared.Helpers
{
    public class CATIAMaterial
    {
        CATMat.Material m_steel;
        CATMat.Material m_aluminium;
        CATMat.Material m_copper;
        CATMat.Material m_nylon;
        /// <summary>
        /// Starts true; the catalog load run by the constructor overwrites it with the outcome.
        /// </summary>
        bool isGetMaterialSucess = true;

        public CATMat.Material Steel
        {
            get
            {
                return m_steel;
            }
            private set { }
        }

        public CATMat.Material Aluminium
        {
            get
            {
                return m_aluminium;
            }
            private set { }
        }

        public CATMat.Material Copper
        {
            get
            {
                return m_copper;
            }
            private set { }
        }

        public CATMat.Material Nylon
        {
            get
            {
                return m_nylon;
            }
            private set { }
        }

        public bool IsGetMaterialSucess
        {
            get
            {
                return isGetMaterialSucess;
            }
            private set { }
        }

        public CATIAMaterial(string pathToCatalog)
        {
            // The boolean result is ignored here; the outcome stays readable through
            // IsGetMaterialSucess, and after a failure the material properties may be null.
            if (!prepareMaterialBeforeSetting(pathToCatalog)) return;
        }

        /// <summary>
        /// Prepare Material Before Setting
        /// </summary>
        /// <param name="pathToCatalog"></param>
        /// <returns></returns>
        private bool prepareMaterialBeforeSetting(string pathToCatalog)
        {
            // A null, empty or nonexistent path fails before CATIA is contacted, leaving all four
            // materials null.
            if (string.IsNullOrEmpty(pathToCatalog) || !File.Exists(pathToCatalog))
            {
                isGetMaterialSucess = false;
                return false;
            }

            try
            {
                // open the material catalog in the running CATIA session
                INFITF.Application catia = (INFITF.Application)Interaction.GetObject(null, "CATIA.Application");
                // A file that is not a material document makes this cast throw, and the outer
                // catch turns that into a false result.
                CATMat.MaterialDocument materialDocument = (CATMat.MaterialDocument)catia.Documents.Read(pathToCatalog);
                CATMat.MaterialFamilies families = materialDocument.Families;

                // Walks the families in CATIA's 1-based order and returns the first material with
                // the given name. A family without it throws from Item, and that exception is
                // swallowed so the search moves on. Returns null when no family has it, including
                // when Count is 0.
                CATMat.Material findMaterial(string name)
                {
                    for (int i = 1; i <= families.Count; i++)
                    {
                        try
                        {
                            return families.Item(i).Materials.Item(name);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return null;
                }

                m_steel = findMaterial("Steel");
                m_aluminium = findMaterial("Aluminium");
                m_copper = findMaterial("Copper");
                m_nylon = findMaterial("Nylon");

                // Success needs all four names; if Nylon alone is missing, the flag is false while
                // Steel, Aluminium and Copper stay loaded and usable.
                isGetMaterialSucess = m_steel != null && m_aluminium != null && m_copper != null && m_nylon != null;
            }
            catch (Exception)
            {
                isGetMaterialSucess = false;
            }

            return isGetMaterialSucess;
        }

        /// <summary>
        /// Applies to the part and its bodies with no callback, so every failure is silent.
        /// </summary>
        public void SetMaterialToProduct(ProductStructureTypeLib.Product product, string materialName)
        {
            SetMaterialToProduct(product, materialName, true, null);
        }

        public void SetMaterialToProduct(ProductStructureTypeLib.Product product, string materialName, bool applyToBody, Action<Exception, string> onBodyError = null)
        {
            if (product == null) return;

            MECMOD.Part part = null;
            try
            {
                // Only a product whose reference lives in a part document yields a part; for any
                // other parent the method returns without calling the callback.
                MECMOD.PartDocument partDocument = product.ReferenceProduct.Parent as MECMOD.PartDocument;
                if (partDocument != null)
                    part = partDocument.Part;
            }
            catch (Exception ex)
            {
                onBodyError?.Invoke(ex, product.Name);
            }

            if (part == null) return;

            ApplyMaterialToPart(part, materialName, applyToBody, onBodyError);
        }

        private void ApplyMaterialToPart(MECMOD.Part part, string materialName, bool applyToBody, Action<Exception, string> onBodyError)
        {
            CATMat.Material material;
            // Matching is exact and case-sensitive. "steel", an unknown name, or a name whose
            // material failed to load all end in the callback with a null exception and a
            // not-found message.
            switch (materialName)
            {
                case "Steel":
                    material = Steel;
                    break;
                case "Aluminium":
                    material = Aluminium;
                    break;
                case "Copper":
                    material = Copper;
                    break;
                case "Nylon":
                    material = Nylon;
                    break;
                default:
                    material = null;
                    break;
            }

            if (material == null)
            {
                onBodyError?.Invoke(null, $"Material '{materialName}' not found");
                return;
            }

            CATMat.MaterialManager manager;
            try
            {
                // The material manager is fetched from the part under the item name
                // CATMatManagerVBExt; if that fails, nothing is applied.
                manager = (CATMat.MaterialManager)part.GetItem("CATMatManagerVBExt");
            }
            catch (Exception ex)
            {
                onBodyError?.Invoke(ex, part.Name);
                return;
            }

            ApplyMaterialOnPart(part, manager, material, onBodyError);
            // Bodies are handled after the part so they receive whatever material the part holds
            // after the apply step.
            if (applyToBody) ApplyPartMaterialToBodies(manager, part, onBodyError);
        }

        private void ApplyPartMaterialToBodies(CATMat.MaterialManager manager, MECMOD.Part part, Action<Exception, string> onError)
        {
            CATMat.Material material = null;
            try
            {
                manager.GetMaterialOnPart(part, out material);
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex, part.Name);
                return;
            }

            // A part with no material leaves its bodies untouched and triggers no callback.
            if (material == null) return;

            foreach (MECMOD.Body body in part.Bodies)
            {
                if (body == null) continue;
                try
                {
                    manager.ApplyMaterialOnBody(body, material, 0);
                }
                catch (Exception ex)
                {
                    // A failing body is reported, and the loop carries on with the remaining
                    // bodies.
                    onError?.Invoke(ex, body.Name);
                }
            }
        }

        private void ApplyMaterialOnPart(MECMOD.Part part, CATMat.MaterialManager manager, CATMat.Material material, Action<Exception, string> onError)
        {
            try
            {
                manager.ApplyMaterialOnPart(part, material, 0);
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex, part.Name);
            }
        }
    }
}
