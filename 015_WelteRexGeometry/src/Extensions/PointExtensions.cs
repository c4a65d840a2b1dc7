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

        public static XYZ ProjectOnto(this XYZ point, Plane plane)
        {
            return point - plane.Normal * (point - plane.Origin).DotProduct(plane.Normal);
        }
    }
}
