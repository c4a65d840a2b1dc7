using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class PointExtensions
    {
        /// <summary>
        /// The point's distance from the plane. Signed, it is multiplied by behindSign when the
        /// point lies behind the plane (against its normal) and by frontSign when in front: with
        /// outward planes, (1, -1) measures inwards and (-1, 1) outwards.
        /// </summary>
        public static double DistanceTo(this XYZ point, Plane plane, bool signed, int behindSign, int frontSign = -1)
        {
            var distance = (point - plane.Origin).DotProduct(plane.Normal);
            if (Math.Abs(distance) < 1e-9)
            {
                return 0;
            }

            return signed ? Math.Abs(distance) * (distance < 0 ? behindSign : frontSign) : Math.Abs(distance);
        }

        public static bool AreEqual(this XYZ point, XYZ other)
        {
            return point.IsAlmostEqualTo(other, VectorUtils.Tolerance);
        }

        /// <summary>
        /// The corner of the points towards both directions: the one lying farthest along their
        /// sum; the first of equals.
        /// </summary>
        public static XYZ FindPoint(this List<XYZ> points, XYZ direction1, XYZ direction2)
        {
            var direction = direction1 + direction2;
            return points.Aggregate((best, p) => p.DotProduct(direction) > best.DotProduct(direction) + VectorUtils.Tolerance ? p : best);
        }

        public static XYZ ProjectOnto(this XYZ point, Plane plane)
        {
            return point - plane.Normal * (point - plane.Origin).DotProduct(plane.Normal);
        }

        /// <summary>The line from the point to the other.</summary>
        public static Curve NewLine(this XYZ point, XYZ other)
        {
            return Line.CreateBound(point, other);
        }
    }
}
