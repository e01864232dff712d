/*
 * A plain data holder that keeps a file's name, its name without extension, size and path together
 * with the CATIA Document and Product it belongs to; instances can be filled property by property
 * after the empty constructor, or all at once through the full constructor.
 */
using INFITF;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.VolumFormateModule.Models
{
    public class FormateFileModel
    {
        private string fileName;
        private string fileNameWithoutExtension;
        private double size;
        private string filePath;
        private Document doc;
        private Product product;

        public string FileName { get => fileName; set => fileName = value; }
        public string FileNameWithoutExtension { get => fileNameWithoutExtension; set => fileNameWithoutExtension = value; }
        public double Size { get => size; set => size = value; }
        public string FilePath { get => filePath; set => filePath = value; }
        public Document Doc { get => doc; set => doc = value; }
        public Product Product { get => product; set => product = value; }

        public FormateFileModel()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order: fileNameWithoutExtension comes
        /// after doc, so positional callers must follow this signature rather than the field list.
        /// </summary>
        public FormateFileModel(string fileName, double size, string filePath, Document doc,string fileNameWithoutExtension, Product product)
        {
            this.fileName = fileName;
            this.size = size;
            this.filePath = filePath;
            this.doc = doc;
            this.fileNameWithoutExtension = fileNameWithoutExtension;
            this.product = product;
        }
    }
}
