using Autodesk.Revit.DB;

namespace WelteRex.Geometry
{
    public static class PlaneUtils
    {
        /// <summary>
        /// Whether the point lies in front of the plane (the side its normal points to) by more than
        /// the tolerance; with onPlaneToo, also when within the tolerance of it.
        /// </summary>
        public static bool IsPointInFrontOfPlaneByNormal(XYZ point, Plane plane, bool onPlaneToo, double tolerance)
        {
            var distance = (point - plane.Origin).DotProduct(plane.Normal);
            return onPlaneToo ? distance >= -tolerance : distance > tolerance;
        }

        public static Plane NewPlane(XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }
    }
}
