using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.Geometry
{
    public static class ProjectionUtils
    {
        /// <summary>
        /// The curve projected onto the plane; null when it projects to a point.
        /// </summary>
        public static Curve CurveProjectionOnPlane(this Curve curve, Plane plane)
        {
            return plane.Project(curve);
        }

        public static XYZ PointProjectionOnPlane(this Plane plane, XYZ point)
        {
            return point.ProjectOnto(plane);
        }
}
}
