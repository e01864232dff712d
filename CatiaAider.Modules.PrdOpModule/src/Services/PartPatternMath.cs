using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace CatiaAider.Modules.PrdOpModule.Services
{
    /// <summary>
    /// Parça kopyalama (rotasyonel halka + örüntü) için CATIA arayüzü dışındaki
    /// matematik yardımcıları.
    /// </summary>
    public static class PartPatternMath
    {
        /// <summary>center etrafında axis (normalize) ekseni etrafında angleDeg döndürme matrisi (sağ el kuralı).</summary>
        public static Matrix4x4 RotationAroundAxis(Vector3 center, Vector3 axis, double angleDeg)
        {
            // The axis may have any nonzero length because it is normalized here. A zero axis
            // makes Normalize divide by zero, so every rotated term becomes NaN.
            var a = Vector3.Normalize(axis);
            // Converts degrees to radians, for example 90 becomes π/2.
            double th = angleDeg * Math.PI / 180.0;
            double c = Math.Cos(th), s = Math.Sin(th), t = 1 - c;
            // The terms below are the transpose of the column-vector textbook form because
            // System.Numerics multiplies row vectors (v * M). With that convention the product
            // applies T(-center) first, then R, then T(center).
            double x = a.X, y = a.Y, z = a.Z;
            // Rodrigues döndürme matrisi (satır-büyük, System.Numerics ile birebir)
            Matrix4x4 m = new Matrix4x4(
                (float)(t * x * x + c), (float)(t * x * y + z * s), (float)(t * x * z - y * s), 0,
                (float)(t * x * y - z * s), (float)(t * y * y + c), (float)(t * y * z + x * s), 0,
                (float)(t * x * z + y * s), (float)(t * y * z - x * s), (float)(t * z * z + c), 0,
                0, 0, 0, 1);
            // center etrafında döndür: T(-c) · R · T(c)
            return Matrix4x4.CreateTranslation(-center) * m * Matrix4x4.CreateTranslation(center);
        }

        /// <summary>Saf çeviri matrisi (offset).</summary>
        public static Matrix4x4 Translation(Vector3 offset) => Matrix4x4.CreateTranslation(offset);

        /// <summary>Eksen yönleri ve orijinden poz matrisi (satır-büyük).</summary>
        public static Matrix4x4 Frame(Vector3 xDir, Vector3 yDir, Vector3 zDir, Vector3 origin)
        {
            // The rows are the axis directions and the last row is the origin, so a local point
            // (1,0,0) maps to origin + xDir. The axes are used as given and are not checked for
            // orthonormality.
            return new Matrix4x4(
                xDir.X, xDir.Y, xDir.Z, 0,
                yDir.X, yDir.Y, yDir.Z, 0,
                zDir.X, zDir.Y, zDir.Z, 0,
                origin.X, origin.Y, origin.Z, 1);
        }

        /// <summary>dir2 giriş vektörünü, üzerindeki yön-1 bileşenini Gram-Schmidt ile çıkararak
        /// dir1'e ortogonal hale getirir.</summary>
        public static bool TryOrthogonalize(Vector3 dir1, Vector3 dir2, out Vector3 dir2Perp)
        {
            // A squared length under 1e-12 means a length under 1e-6. Such a dir1 is rejected
            // before Normalize could return NaN.
            if (!IsFinite(dir1) || dir1.LengthSquared() < 1e-12f)
            {
                dir2Perp = default;
                return false;
            }
            var e1 = Vector3.Normalize(dir1);

            // Example: dir1 (1,0,0) and dir2 (1,1,0) give proj (1,0,0) and perp (0,1,0).
            var proj = Vector3.Dot(dir2, e1) * e1;
            var perp = dir2 - proj;
            // A dir2 that is zero, parallel to dir1 or NaN leaves perp near zero or non-finite, so
            // the method returns false.
            bool ok = IsFinite(perp) && perp.LengthSquared() > 1e-12f;
            if (!ok)
            {
                dir2Perp = default;
                return false;
            }
            dir2Perp = Vector3.Normalize(perp);
            return true;
        }

        private static bool IsFinite(Vector3 b) => float.IsFinite(b.X) && float.IsFinite(b.Y) && float.IsFinite(b.Z);

        /// <summary>Newell yöntemiyle N-nokta poligonun normali (kapalı eğri düzlem normali).</summary>
        public static Vector3 NewellNormal(List<Vector3> pts)
        {
            // The sums are kept in double to limit cancellation when there are many points.
            double nx = 0, ny = 0, nz = 0;
            int n = pts.Count;
            for (int i = 0; i < n; i++)
            {
                var p1 = pts[i];
                // The index wraps so the last point pairs with the first, which closes the polygon
                // without repeating the first point.
                var p2 = pts[(i + 1) % n];
                nx += (p1.Y - p2.Y) * (p1.Z + p2.Z);
                ny += (p1.Z - p2.Z) * (p1.X + p2.X);
                nz += (p1.X - p2.X) * (p1.Y + p2.Y);
            }
            // The direction follows the winding: counter-clockwise points give a normal toward the
            // viewer. An empty or collinear list gives a zero sum, and normalizing it gives NaN.
            return Vector3.Normalize(new Vector3((float)nx, (float)ny, (float)nz));
        }

        /// <summary>Eğri bbox diyagonalinin oranı kadar planarlık toleransı.</summary>
        public static double PlanarityTolerance(List<Vector3> pts)
        {
            // On an empty list, Min and Max throw InvalidOperationException.
            double minX = pts.Min(p => p.X), minY = pts.Min(p => p.Y), minZ = pts.Min(p => p.Z);
            double maxX = pts.Max(p => p.X), maxY = pts.Max(p => p.Y), maxZ = pts.Max(p => p.Z);
            double diag = Math.Sqrt((maxX - minX) * (maxX - minX) + (maxY - minY) * (maxY - minY) + (maxZ - minZ) * (maxZ - minZ));
            // The tolerance is 0.1% of the bounding-box diagonal, with a floor of 1e-6. A diagonal
            // of 200 gives 0.2.
            return Math.Max(1e-6, diag * 1e-3);
        }

        /// <summary>Tüm noktaların ilk noktadan geçen, verilen normalli düzleme uzaklığı toleransın altında mı?</summary>
        public static bool IsPlanar(List<Vector3> pts, Vector3 normal, double tolerance)
        {
            // pts[0] lies on the plane, so for a non-empty list minAbs ends at 0 and the test
            // becomes max |distance| < tolerance. Distances are true lengths only if normal is
            // unit length.
            var origin = pts.Count > 0 ? pts[0] : Vector3.Zero;
            Func<Vector3, float> distanceToPlane = p => Vector3.Dot(p - origin, normal);
            double minAbs = double.MaxValue, maxAbs = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var d = distanceToPlane(pts[i]);
                double ad = Math.Abs(d);
                if (ad < minAbs) minAbs = ad;
                if (ad > maxAbs) maxAbs = ad;
            }
            return (maxAbs - minAbs) < tolerance;
        }

        /// <summary>Normali +Z (tercihen) tarafına alır; aşağı bakıyorsa çevirir.</summary>
        public static Vector3 ApplyUpPreference(Vector3 normal)
        {
            // A normal with Z exactly 0 keeps its sign.
            return normal.Z < 0 ? -normal : normal;
        }

        /// <summary>Eğri boyunca eşit aralıkla yerleştirilecek kopya adedi: kapalı eğri için L/aralık,
        /// açık eğri için L/aralık+1 (en az 1).</summary>
        public static int InstanceCount(double curveLength, double spacing, bool isClosed)
        {
            // Zero or negative spacing gives a single copy instead of a division by zero.
            if (spacing <= 0) return 1;
            if (isClosed)
            {
                // On a closed curve the last copy would land on the first, so there is no +1.
                // Length 100 with spacing 30 gives round(3.33) = 3.
                int n = (int)Math.Round(curveLength / spacing);
                return Math.Max(1, n);
            }
            // On an open curve both ends get a copy: length 100 with spacing 30 gives 4 copies, at
            // 0, 30, 60 and 90.
            return Math.Max(1, (int)Math.Floor(curveLength / spacing) + 1);
        }

        /// <summary>Dairesel örüntü kopyaları arasındaki açısal adım (derece): toplam açı verilmişse
        /// total/(count-1), değilse angle/count.</summary>
        public static double CircularStep(bool isTotalAngle, double angle, int count)
        {
            // A count of 0 or 1 gives a step of 0.
            if (count <= 1) return 0;
            // A total of 90° with 4 copies gives a step of 30°, so the first and last copies sit
            // at both ends. Otherwise 360° with 4 copies gives 90° and no copy at 360°.
            if (isTotalAngle) return angle / (count - 1); // toplam açı, count parça arası
            return angle / count; // tam daire dağılımı: angle/count aralıkla count kopya
        }

        /// <summary>Referans anchor A'yı hedef anchor B'ye oturtan pozisyon matrisi:
        /// B noktasından aLocal kadar uzağa,
        /// A lokal x-ekseni B'nin x-eksenine paralel olacak şekilde hizalanır.</summary>
        public static bool TryAnchorPose(Vector3 aLocal, Vector3 bLocal,
                                         Vector3 pA, Vector3 pB, Vector3 normal,
                                         out Matrix4x4 pose)
        {
            // On every false return, pose is the all-zero matrix.
            pose = default;
            // pA = A lokal x-yönü; pB = B lokal x-yönü (hedef oryantasyon)
            if (!IsFinite(pB) || pB.LengthSquared() < 1e-12f) return false;
            var xDir = Vector3.Normalize(pB);
            if (!IsFinite(pA) || pA.LengthSquared() < 1e-12f) return false;
            var a = Vector3.Normalize(pA);

            // a'yı xDir'e ortogonal hale getir
            var proj = Vector3.Dot(a, xDir) * xDir;
            var aPerp = a - proj;
            // a ‖ xDir ise xDir'e paralel olmayan bir yardımcı yön seç
            if (aPerp.LengthSquared() > 1e-12)
                aPerp = Vector3.Normalize(aPerp);
            else
                aPerp = Math.Abs(xDir.Z) < 0.9f ? Vector3.UnitZ : Vector3.UnitX;

            // The cross products x × aPerp and z × x yield a right-handed orthonormal set.
            var zDir = Vector3.Normalize(Vector3.Cross(xDir, aPerp));
            var yDir = Vector3.Normalize(Vector3.Cross(zDir, xDir));

            // B noktasına aLocal offsetini ekle
            var origin = bLocal + aLocal.X * xDir + aLocal.Y * (Vector3.Cross(normal, xDir)) + aLocal.Z * zDir;

            var frame = Frame(xDir, yDir, zDir, origin);
            // A NaN in normal, bLocal or aLocal gets past the direction checks, so the finished
            // frame is checked instead.
            if (!IsFinite(frame)) return false;
            pose = frame;
            return true;
        }

        /// <summary>
        /// Only the 3x3 part and the translation are checked, because Frame always fixes the fourth
        /// column.
        /// </summary>
        private static bool IsFinite(Matrix4x4 b) =>
            IsFinite(new Vector3(b.M11, b.M12, b.M13)) && IsFinite(new Vector3(b.M21, b.M22, b.M23)) &&
            IsFinite(new Vector3(b.M31, b.M32, b.M33)) && IsFinite(b.Translation);
    }
}
