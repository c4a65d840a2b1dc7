using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class FaceExtensions
    {
        public static XYZ GetNormal(this PlanarFace face)
        {
            return face.FaceNormal;
        }

        public static Plane GetPlane(this Face face)
        {
            var planarFace = (PlanarFace) face;
            return Plane.CreateByNormalAndOrigin(planarFace.FaceNormal, planarFace.Origin);
        }

        /// <summary>
        /// The curves of every edge of the face; null for no face.
        /// </summary>
        public static IEnumerable<Curve> GetEdgesAsCurves(this Face face)
        {
            return face?.EdgeLoops.SelectMany(loop => loop).Select(edge => edge.AsCurve());
        }

        /// <summary>
        /// Whether the curve lies on the face: its ends and middle within the tolerance of the
        /// face's plane and inside its loops (edges included).
        /// </summary>
        public static bool IsOnFace(this PlanarFace face, Curve curve, double tolerance)
        {
            var loops = face.GetEdgesAsCurveLoops();
            XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
            return new[] { start, (start + end) / 2, end }.All(p =>
                p.DistanceTo(face.GetPlane(), false, 1) <= tolerance && PolygonUtils.IsInside(loops, face.FaceNormal, p, tolerance));
        }

        /// <summary>
        /// The face's outer boundaries, without its holes.
        /// </summary>
        public static IEnumerable<CurveLoop> GetOutsideLoops(this Face face)
        {
            return face is PlanarFace planarFace
                ? face.GetEdgesAsCurveLoops().Where(loop => loop.IsCounterclockwise(planarFace.FaceNormal))
                : Enumerable.Empty<CurveLoop>();
        }

        /// <summary>A planar face facing straight up.</summary>
        public static bool IsTopFace(this Face face)
        {
            return (face as PlanarFace)?.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ) == true;
        }

        /// <summary>A planar face facing straight down.</summary>
        public static bool IsBottomFace(this Face face)
        {
            return (face as PlanarFace)?.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ.Negate()) == true;
        }

}
}
