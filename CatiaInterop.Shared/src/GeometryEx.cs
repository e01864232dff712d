namespace CatiaInterop.Shared;

using System.Numerics;
using AfrCommandHelper.Utils;
using DataFormatFunHubLib;
using INFITF;
using ProductStructureTypeLib;

/// <summary>
/// Vector helpers for CATIA coordinates. Matrices follow System.Numerics (row vectors): a point
/// in a part is carried to the root product by the product's matrix, then its parent's, and so on.
/// </summary>
public static class GeometryEx
{
    /// <summary>
    /// The first three values as a single-precision vector.
    /// </summary>
    public static Vector3 ToVector3f(this double[] values) => new((float)values[0], (float)values[1], (float)values[2]);

    public static Vector3 TransformPointBy(this Vector3 point, Matrix4x4 matrix) => Vector3.Transform(point, matrix);

    /// <summary>
    /// Rotates a direction; the translation of the matrix is left out.
    /// </summary>
    public static Vector3 TransformVectorBy(this Vector3 vector, Matrix4x4 matrix) => Vector3.TransformNormal(vector, matrix);

    /// <summary>
    /// The matrix from the coordinates of the selected element's part to the root product: the
    /// positions of the leaf product and of each product above it, multiplied upwards. A selection
    /// with no leaf product (in a part document) gives identity.
    /// </summary>
    public static Matrix4x4 GetMatrixToRoot(this SelectedElement element)
    {
        var matrix = Matrix4x4.Identity;
        var product = element.LeafProduct as Product;
        // An instance sits in its parent's Products collection, whose parent is that product;
        // the root product's parent is its document, which ends the walk.
        while (product != null && (object)product.Parent is Products siblings)
        {
            matrix *= FunctionHubHelper.GetMatrixByVectors(product.Position.GetValue());
            product = (object)siblings.Parent as Product;
        }

        return matrix;
    }
}
