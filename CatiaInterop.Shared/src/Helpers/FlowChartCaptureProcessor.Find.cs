using ProductStructureTypeLib;

namespace CatiaInterop.Shared.Helpers
{
    public static partial class FlowChartCaptureProcessor
    {
        /// <summary>
        /// The product whose instance name matches, searched depth-first from the root itself;
        /// null when none does.
        /// </summary>
        public static Product FindProductByName(Product root, string name)
        {
            if (root.Name == name) return root;
            foreach (Product child in root.Products)
            {
                var found = FindProductByName(child, name);
                if (found != null) return found;
            }

            return null;
        }
    }
}
