/*
 * Binds a CATIA Product to an identifier and a label string; the constructor sets all three, and
 * each can be read or replaced later without checks.
 */
using ProductStructureTypeLib;
using INFITF;
using CATIA = INFITF.Application;

namespace ProductStructureLinks
{
	internal class ProductBinding
	{
		private string identifier;
		private string label;
		private Product product;

		/// <summary>
		/// g becomes the identifier, h the label and o the Product; none of them is checked for
		/// null.
		/// </summary>
		public ProductBinding(string g, string h, Product o)
		{
            identifier = g;
            label = h;
            product = o;
        }

		public string GetIdentifier()
		{
            return identifier;
        }

		public void SetIdentifier(string g)
		{
            identifier = g;
        }

		public string GetLabel()
		{
            return label;
        }

		public void SetLabel(string g)
		{
            label = g;
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }
    }
}
