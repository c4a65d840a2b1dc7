using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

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

        /// <summary>Whether the curve's ends and middle lie within the tolerance of the plane; false without a plane.</summary>
        public static bool IsCurveOnPlane(Plane plane, Curve curve, double tolerance)
        {
            return plane != null && new[] { curve.GetEndPoint(0), curve.MiddlePoint(), curve.GetEndPoint(1) }
                .All(p => System.Math.Abs((p - plane.Origin).DotProduct(plane.Normal)) <= tolerance);
        }

        public static Plane NewPlane(XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }
    }
}
