/*
 * Record pairing a copy's part number and product with a Matrix4x4 transform. Its init-only
 * properties write through to readonly backing fields, and record equality compares those three
 * fields.
 */
using ProductStructureTypeLib;
using System.Numerics;

namespace CatiaAider.Modules.PrdOpModule.Models
{
    /// <summary>
    /// Bir kopyanın parça numarası, ürünü ve pozisyon dönüşüm matrisi.
    /// </summary>
    public record RepeatPartModel
    {
        private readonly string _PartNumber;
        private readonly Product _PartInstanceProduct = null!;
        private readonly Matrix4x4 _Matrix;

        public RepeatPartModel(string PartNumber, Product Product, Matrix4x4 matrix)
        {
            _PartNumber = PartNumber;
            _PartInstanceProduct = Product;
            _Matrix = matrix;
        }

        public string PartNumber { get => _PartNumber; init => _PartNumber = value; }
        public Product Product { get => _PartInstanceProduct; init => _PartInstanceProduct = value; }
        public Matrix4x4 matrix { get => _Matrix; init => _Matrix = value; }

        /// <summary>
        /// Lets callers write var (number, product, matrix) = model; the values come back in
        /// constructor order, read through the same properties.
        /// </summary>
        public void Deconstruct(out string PartNumber, out Product Product, out Matrix4x4 matrix)
        {
            PartNumber = this.PartNumber;
            Product = this.Product;
            matrix = this.matrix;
        }
    }
}
