using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    public static class SolidExtensions
    {
        public static List<Face> GetFaces(this Solid solid)
        {
            return solid.Faces.Cast<Face>().ToList();
        }

        /// <summary>
        /// The corners of the solid's edges, each once.
        /// </summary>
        public static IEnumerable<XYZ> GetPoints(this Solid solid)
        {
            return solid.GetFaces().SelectMany(f => f.GetEdgesAsCurves()).Select(c => c.GetEndPoint(0)).GetDistinctPoints();
        }

        public static IEnumerable<XYZ> GetDistinctPoints(this IEnumerable<XYZ> points)
        {
            var result = new List<XYZ>();
            foreach (var point in points.Where(point => !result.Any(p => p.AreEqual(point))))
            {
                result.Add(point);
            }

            return result;
        }

        /// <summary>
        /// The pieces of the line inside (or outside) the solid; with boundaryIsInside false, the
        /// pieces lying on the solid's faces are dropped from the inside ones.
        /// </summary>
        public static IEnumerable<Curve> TrimCurveBySolid(this Solid solid, Curve curve, SolidCurveIntersectionMode mode, bool boundaryIsInside)
        {
            var intersection = solid.IntersectWithCurve(curve, new SolidCurveIntersectionOptions { ResultType = mode });
            var segments = Enumerable.Range(0, intersection.SegmentCount).Select(intersection.GetCurveSegment);
            if (boundaryIsInside || mode != SolidCurveIntersectionMode.CurveSegmentsInside)
            {
                return segments.ToList();
            }

            return segments.Where(s => !solid.GetFaces().OfType<PlanarFace>().Any(f => f.IsOnFace(s, VectorUtils.Tolerance))).ToList();
        }

        /// <summary>
        /// The line cut where it enters and leaves the solid: its pieces inside (or on the faces)
        /// and outside, in order along it.
        /// </summary>
        public static List<Curve> ClipBySolid(this Solid solid, Curve curve)
        {
            var start = curve.GetEndPoint(0);
            return solid.TrimCurveBySolid(curve, SolidCurveIntersectionMode.CurveSegmentsInside, true)
                .Concat(solid.TrimCurveBySolid(curve, SolidCurveIntersectionMode.CurveSegmentsOutside, true))
                .OrderBy(c => c.GetEndPoint(0).DistanceTo(start))
                .ToList();
        }

        public static BoundingBoxXYZ GetBoundingBox(this Element element)
        {
            return element.get_BoundingBox(null);
        }

        /// <summary>
        /// The box as a solid; null for a box without volume.
        /// </summary>
        public static Solid GetBoundingBoxAsSolid(this BoundingBoxXYZ box)
        {
            XYZ min = box.Min, max = box.Max;
            if (max.X - min.X < VectorUtils.Tolerance || max.Y - min.Y < VectorUtils.Tolerance || max.Z - min.Z < VectorUtils.Tolerance)
            {
                return null;
            }

            var corners = new[] { min, new XYZ(max.X, min.Y, min.Z), new XYZ(max.X, max.Y, min.Z), new XYZ(min.X, max.Y, min.Z) }
                .Select(box.Transform.OfPoint).ToList();
            var loop = CurveLoop.Create(corners.Select((p, i) => (Curve) Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop },
                box.Transform.OfVector(XYZ.BasisZ), max.Z - min.Z);
        }
    }
}
