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
        /// Whether the line lies on the face: within the tolerance of the face's plane and inside its
        /// loops (edges included) all along, its ends and each piece between the edges it crosses.
        /// </summary>
        public static bool IsOnFace(this PlanarFace face, Curve curve, double tolerance)
        {
            var loops = face.GetEdgesAsCurveLoops();
            XYZ start = curve.GetEndPoint(0), along = curve.GetEndPoint(1) - start;
            var cuts = new List<double> { 0, 1 };
            foreach (var edge in loops.SelectMany(l => l))
            {
                XYZ from = edge.GetEndPoint(0) - start, direction = edge.GetEndPoint(1) - edge.GetEndPoint(0);
                var across = along.CrossProduct(direction).DotProduct(face.FaceNormal);
                var t = from.CrossProduct(direction).DotProduct(face.FaceNormal) / across;
                var s = from.CrossProduct(along).DotProduct(face.FaceNormal) / across;
                if (Math.Abs(across) > 1e-12 && t > 0 && t < 1 && s >= 0 && s <= 1)
                {
                    cuts.Add(t);
                }
            }

            cuts.Sort();
            var points = cuts.Select(t => start + along * t).Concat(cuts.Skip(1).Select((t, i) => start + along * ((cuts[i] + t) / 2)));
            return points.All(p => p.DistanceTo(face.GetPlane(), false, 1) <= tolerance && PolygonUtils.IsInside(loops, face.FaceNormal, p, tolerance));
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
