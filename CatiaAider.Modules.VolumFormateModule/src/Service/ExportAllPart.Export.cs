using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatiaAider.Modules.VolumFormateModule.Models;
using CatiaAider.Tools;
using INFITF;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.VolumFormateModule.Service
{
    public partial class ExportAllPart
    {
        /// <summary>Asks for the format and exports every visible part of the active product.</summary>
        public void Export() => ExportParts();

        /// <summary>The visible parts of the active product, as the export would write them; none without a product.</summary>
        public List<FormateFileModel> GetParts()
        {
            var products = new List<Product>();
            if (StaticSource.CatiaDocument is ProductDocument document)
                PartSelect(document.Product, products);
            return products.GroupBy(p => p.ReferenceProduct.Parent as object as Document).Where(g => g.Key != null)
                .Select(g => new FormateFileModel(Path.GetFileName(g.Key.FullName),
                    File.Exists(g.Key.FullName) ? new FileInfo(g.Key.FullName).Length / 1024d : 0,
                    g.Key.FullName, g.Key, Path.GetFileNameWithoutExtension(g.Key.FullName), g.First()))
                .ToList();
        }

        /// <summary>
        /// Exports each part's document once into the folder basePath, named after its part number, in the chosen
        /// format; a part that fails is written to ErrorText and the others go on.
        /// </summary>
        private void RenderOccultationGeometry(List<Product> products, string basePath)
        {
            StaticSource.ErrorText = "";
            Directory.CreateDirectory(basePath);
            var extension = StaticSource.GetExtension(StaticSource.ExportFileFormat);
            foreach (var product in products.GroupBy(p => p.PartNumber).Select(g => g.First()))
            {
                try
                {
                    var document = (Document)(object)product.ReferenceProduct.Parent;
                    document.ExportData(Path.Combine(basePath, $"{product.PartNumber}.{extension}"), extension);
                }
                catch (Exception ex)
                {
                    StaticSource.ErrorText += $"{product.PartNumber}: {ex.Message}\n";
                }
            }
        }
    }
}
