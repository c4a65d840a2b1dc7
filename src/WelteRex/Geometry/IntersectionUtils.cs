using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class IntersectionUtils
    {
        /// <summary>Half the length of the line standing for the planes' (endless) line of intersection.</summary>
        private const double HalfLength = 1000;

        /// <summary>The line the planes meet on, 2000 feet long about its point nearest the first plane's origin; null for parallel planes.</summary>
        public static Curve PlanePlaneIntersection(Plane first, Plane second)
        {
            var direction = first.Normal.CrossProduct(second.Normal);
            if (direction.GetLength() < 1e-9)
            {
                return null;
            }

            direction = direction.Normalize();
            // The point on both planes nearest the first origin: on the line through it along
            // first.Normal × direction, where that line meets the second plane.
            var across = direction.CrossProduct(first.Normal);
            var point = first.Origin + across * ((second.Origin - first.Origin).DotProduct(second.Normal) / across.DotProduct(second.Normal));
            return Line.CreateBound(point - direction * HalfLength, point + direction * HalfLength);
        }

        /// <summary>
        /// Where the line meets the plane; null when it runs along it, or, unless extended, when the
        /// point lies beyond its ends. Other curves give null.
        /// </summary>
        public static XYZ CurvePlaneIntersection(Curve curve, Plane plane, bool extend)
        {
            if (curve is not Line line || Math.Abs(line.Direction.DotProduct(plane.Normal)) < 1e-12)
            {
                return null;
            }

            var start = line.GetEndPoint(0);
            var along = (plane.Origin - start).DotProduct(plane.Normal) / line.Direction.DotProduct(plane.Normal);
            if (!extend && (along < -VectorUtils.Tolerance || along > line.Length + VectorUtils.Tolerance))
            {
                return null;
            }

            return start + line.Direction * along;
        }
    }
}
