using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using AfrCommandHelper.Utils;
using CatiaAider.UserControls.Common;
using DataFormatFunHubLib;
using INFITF;
using MECMOD;
using PARTITF;
using ProductStructureTypeLib;

namespace CatiaAider.Modules.SetColorModule.Services
{
    /// <summary>A hole feature with its axis in the coordinates of the active document.</summary>
    public record HoleAxis(Hole Hole, Vector3 Origin, Vector3 Direction, double Diameter)
    {
        /// <summary>Drilled in the positive direction: the largest component of its direction is positive.</summary>
        public bool IsPositive => new[] { Direction.X, Direction.Y, Direction.Z }.MaxBy(Math.Abs) >= 0;
    }

    /// <summary>The holes of a CATIA document and their colours (through the selection's VisProperties).</summary>
    public static class HoleColoring
    {
        /// <summary>CATIA's colour of a body that has none of its own.</summary>
        public const string DefaultColorHex = "#D2D2FF";

        private const float Tolerance = 0.01f;

        /// <summary>
        /// The hole features in the bodies of the part document, or of each part under the product document,
        /// placed by the positions of the products that hold them.
        /// </summary>
        public static List<HoleAxis> Holes(Document document) => document switch
        {
            PartDocument part => HolesOf(part.Part, Matrix4x4.Identity).ToList(),
            ProductDocument product => HolesUnder(product.Product, Matrix4x4.Identity).ToList(),
            _ => new List<HoleAxis>()
        };

        private static IEnumerable<HoleAxis> HolesUnder(Product product, Matrix4x4 placement)
        {
            foreach (Product child in product.Products)
            {
                var childPlacement = FunctionHubHelper.GetMatrixByVectors(child.Position.GetValue()) * placement;
                var holes = (object)child.ReferenceProduct.Parent is PartDocument document
                    ? HolesOf(document.Part, childPlacement)
                    : HolesUnder(child, childPlacement);
                foreach (var hole in holes) yield return hole;
            }
        }

        private static IEnumerable<HoleAxis> HolesOf(Part part, Matrix4x4 placement)
        {
            foreach (Body body in part.Bodies)
            foreach (var hole in body.Shapes.OfType<Hole>())
            {
                var origin = new object[3];
                var direction = new object[3];
                hole.GetOrigin(origin);
                hole.GetDirection(direction);
                yield return new HoleAxis(hole, Vector3.Transform(ToVector(origin), placement),
                    Vector3.Normalize(Vector3.TransformNormal(ToVector(direction), placement)), hole.Diameter.Value);
            }
        }

        /// <summary>The holes that share their axis with another hole.</summary>
        public static List<HoleAxis> Paired(List<HoleAxis> holes) =>
            holes.Where(a => holes.Any(b => !ReferenceEquals(a, b) && OnAxisOf(a, b.Origin) && Vector3.Cross(a.Direction, b.Direction).Length() < Tolerance))
                 .ToList();

        private static bool OnAxisOf(HoleAxis hole, Vector3 point) => Vector3.Cross(hole.Direction, point - hole.Origin).Length() < Tolerance;

        /// <summary>
        /// Gives the objects the colour; an empty or transparent one ("#00RRGGBB": no colour chosen on the hole page)
        /// leaves them as they are. The selection is cleared after.
        /// </summary>
        public static void SetColor(Selection selection, IEnumerable<AnyObject> items, string hex, int inheritance = 1)
        {
            var color = CommonColors.ConvertFromWindowColorToSystemColor(hex?.Trim());
            if (color.A == 0) return;
            selection.Clear();
            foreach (var item in items) selection.Add(item);
            if (selection.Count > 0) selection.VisProperties.SetRealColor(color.R, color.G, color.B, inheritance);
            selection.Clear();
        }

        private static Vector3 ToVector(object[] v) =>
            new(Convert.ToSingle(v[0], CultureInfo.InvariantCulture), Convert.ToSingle(v[1], CultureInfo.InvariantCulture),
                Convert.ToSingle(v[2], CultureInfo.InvariantCulture));
    }
}
