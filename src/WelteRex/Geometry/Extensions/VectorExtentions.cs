using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class VectorExtentions
    {
        /// <summary>
        /// Whether the vectors lie along one line, pointing the same way or opposite ways.
        /// </summary>
        public static bool AreEqualInAnyDirection(this XYZ vector, XYZ other, double tolerance = VectorUtils.Tolerance)
        {
            XYZ first = vector.Normalize(), second = other.Normalize();
            return first.IsAlmostEqualTo(second, tolerance) || first.IsAlmostEqualTo(second.Negate(), tolerance);
        }

        /// <summary>Whether the vectors point the same way or opposite ways (normalized, compared point-wise within the tolerance).</summary>
        public static bool IsVectorsEqualAnySideByPointCompare(this XYZ vector, XYZ other, double tolerance = VectorUtils.Tolerance)
        {
            XYZ first = vector.Normalize(), second = other.Normalize();
            return first.IsTwoPointsEqualByDoubleComparison(second, tolerance) || first.IsTwoPointsEqualByDoubleComparison(second.Negate(), tolerance);
        }

        public static bool IsVectorsEqualAnySide(this XYZ vector, XYZ other)
        {
            return vector.AreEqualInAnyDirection(other);
        }

        public static bool IsParallel(this XYZ vector, XYZ other)
        {
            return vector.AreEqualInAnyDirection(other);
        }

        public static bool IsPerpendicular(this XYZ vector, XYZ other)
        {
            return Math.Abs(vector.Normalize().DotProduct(other.Normalize())) < VectorUtils.Tolerance;
        }

        public static bool IsVertical(this XYZ vector)
        {
            return vector.IsParallel(XYZ.BasisZ);
        }

        public static bool IsHorizontal(this XYZ vector)
        {
            return vector.IsPerpendicular(XYZ.BasisZ);
        }

        public static XYZ ToXY(this XYZ vector)
        {
            return new XYZ(vector.X, vector.Y, 0);
        }

        public static XYZ GetMiddlePoint(this XYZ point, XYZ other)
        {
            return (point + other) / 2;
        }

        public static bool ArePointsEqual(this XYZ point, XYZ other, double tolerance = VectorUtils.Tolerance)
        {
            return point.IsAlmostEqualTo(other, tolerance);
        }

        /// <summary>The point's distance from the plane.</summary>
        public static double DistanceTo(this XYZ point, Plane plane)
        {
            return Math.Abs((point - plane.Origin).DotProduct(plane.Normal));
        }

        /// <summary>The point moved onto the plane along its normal.</summary>
        public static XYZ GetOnPlane(this XYZ point, Plane plane)
        {
            return point.GetOnPlane(plane, plane.Normal);
        }

        /// <summary>Where the line from the point along the direction meets the plane.</summary>
        public static XYZ GetOnPlane(this XYZ point, Plane plane, XYZ direction)
        {
            return point + direction * ((plane.Origin - point).DotProduct(plane.Normal) / direction.DotProduct(plane.Normal));
        }

        /// <summary>The distance between the parallel planes measured along the direction.</summary>
        public static double DistanceTo(this Plane plane, Plane other, XYZ direction)
        {
            return Math.Abs((plane.Origin - other.Origin).DotProduct(other.Normal) / direction.Normalize().DotProduct(other.Normal));
        }

}
}
