using System;
using System.Collections.Generic;
using System.IO;
using CatiaAider.Modules.RePartNumberModule.Exceptions;
using CatiaInterop.Shared.Helpers;
using INFITF;
using ProductStructureTypeLib;

namespace CatiaAider.General.ExtensionClass;

/// <summary>
/// The product, document and session helpers the renumbering tools call, built on CATIA's own members.
/// </summary>
public static class CatiaProductExtensions
{
    /// <summary>
    /// Unit conversion factor of the session. CATIA's automation gives every length in millimetres and
    /// every angle in degrees, whatever the document shows, so the factor is 1.
    /// </summary>
    public static double _ApplicationUnitsConversionFactor(this object anyObject, string unitName) => 1.0;

    extension(Product product)
    {
        /// <summary>The document that holds the product's reference; null for a component (no file of its own).</summary>
        public Document ParentDocument => product.ReferenceProduct.Parent as Document;

        public double get_ApplicationUnitsConversionFactor(string unitName) => product._ApplicationUnitsConversionFactor(unitName);

        /// <summary>The child instances one level down, in tree order.</summary>
        public List<object> _Children()
        {
            var children = new List<object>();
            for (var i = 1; i <= product.Products.Count; i++) children.Add(product.Products.Item(i));
            return children;
        }

        /// <summary>
        /// Puts an instance of the document where this instance sits (same parent, name and position) and
        /// takes this one out; the new instance is returned.
        /// </summary>
        public Product ReplaceWith(Document document)
        {
            var parent = (Products)product.Parent;
            var components = new object[12];
            product.Position.GetComponents(components);
            string name = product.Name;
            parent.Remove(name);
            var instance = parent.AddExternalComponent(document);
            instance.Position.SetComponents(components);
            instance.Name = name;
            return instance;
        }

        /// <summary>
        /// Places the copy of this instance just added to newParent (its last child) where this instance
        /// sits in its own parent, the translation scaled from the parent's units to the root's.
        /// </summary>
        public void ChangeCoordToParent(Product newParent, double fatherScale, double rootScale)
        {
            var components = new object[12];
            product.Position.GetComponents(components);
            for (var i = 9; i < 12; i++) components[i] = Convert.ToDouble(components[i]) * rootScale;
            newParent.Products.Item(newParent.Products.Count).Position.SetComponents(components);
        }

        /// <summary>
        /// Saves the product as a document of its own. A product that is the root of its document saves
        /// that document; a component gets a new document of the file's type with its part number.
        /// </summary>
        public void SaveAs(string fileName)
        {
            var document = product.ParentDocument;
            if (document != null)
            {
                document.SaveAs(fileName);
                return;
            }

            var app = product.Application;
            var active = app.ActiveDocument;
            var type = Path.GetExtension(fileName).Equals(".CATPart", StringComparison.OrdinalIgnoreCase) ? "Part" : "Product";
            var newDocument = app.Documents.Add(type);
            newDocument.Product.PartNumber = product.PartNumber;
            newDocument.SaveAs(fileName);
            newDocument.Close();
            active?.Activate();
        }
    }

    extension(Reference reference)
    {
        public string PartNumber => reference.DisplayName;

        /// <summary>A reference carries no position, so the component made from it keeps the one CATIA gives it.</summary>
        public void ChangeCoordToParent(Product newParent, double fatherScale, double rootScale)
        {
        }
    }

    extension(Products products)
    {
        /// <summary>
        /// A new instance of the reference product: of its document, or for a component a new component
        /// with its part number.
        /// </summary>
        public Product AddProductInstance(Product referenceProduct, string partNumber) =>
            referenceProduct.ParentDocument is { } document
                ? products.AddExternalComponent(document)
                : products.AddNewProduct(partNumber);

        /// <summary>One new component per reference, named after it.</summary>
        public void AddComponentsFromReferences(Reference[] references, object options)
        {
            foreach (var reference in references) products.AddNewProduct(reference.PartNumber);
        }
    }

    extension(Document document)
    {
        /// <summary>The folder of the document's file.</summary>
        public string FilePath => document.Path;
    }

    extension(Application app)
    {
        /// <summary>Makes new product documents in the session.</summary>
        public SessionProducts Products => new(app);
    }
}

/// <summary>New product documents of the session; the document that was active stays active.</summary>
public class SessionProducts(Application app)
{
    public Product AddNewProduct()
    {
        var active = app.ActiveDocument;
        var document = app.Documents.Add("Product");
        active?.Activate();
        return ((ProductDocument)document).Product;
    }
}
