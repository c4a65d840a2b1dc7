using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class PointUtils
    {
        /// <summary>Whether each coordinate of the points differs by no more than the tolerance.</summary>
        public static bool IsTwoPointsEqualByDoubleComparison(this XYZ first, XYZ second, double tolerance = VectorUtils.Tolerance)
        {
            return Math.Abs(first.X - second.X) <= tolerance && Math.Abs(first.Y - second.Y) <= tolerance && Math.Abs(first.Z - second.Z) <= tolerance;
        }

        /// <summary>
        /// The points ordered by their angle about their centroid, counterclockwise about the normal,
        /// starting from the direction.
        /// </summary>
        public static List<XYZ> OrderPointsByCentroid(List<XYZ> points, XYZ normal, XYZ direction)
        {
            var centroid = points.Aggregate(XYZ.Zero, (sum, p) => sum + p) / points.Count;
            var x = direction.Normalize();
            var y = normal.Normalize().CrossProduct(x);
            return points.OrderBy(p =>
            {
                var angle = Math.Atan2((p - centroid).DotProduct(y), (p - centroid).DotProduct(x));
                return angle < -1e-9 ? angle + 2 * Math.PI : angle;
            }).ToList();
        }

        /// <summary>The points ordered along the direction.</summary>
        public static List<XYZ> SortPointsInDirection(List<XYZ> points, XYZ direction)
        {
            return points.OrderBy(p => p.DotProduct(direction)).ToList();
        }
    }
}
