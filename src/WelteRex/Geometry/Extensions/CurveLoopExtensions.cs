using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    /// <summary>
    /// Points on curves, their intersections, and chains of curves: closed, reversed, or ordered
    /// clockwise.
    /// </summary>
    public static class CurveLoopExtensions
    {
        /// <summary>The point halfway along the line or arc.</summary>
        public static XYZ MiddlePoint(this Curve curve)
        {
            return CurveTrimmingExtensions.PointAt(curve, 0.5);
        }

        /// <summary>
        /// The curve split at the point, when it lies on it within the tolerance and not at an end;
        /// else the curve alone. With keepDirection false the second part comes first.
        /// </summary>
        public static List<Curve> SplitCurve(this Curve curve, XYZ point, double tolerance = VectorUtils.Tolerance, bool keepDirection = true)
        {
            XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
            if (point.IsAlmostEqualTo(start, tolerance) || point.IsAlmostEqualTo(end, tolerance))
            {
                return new List<Curve> { curve };
            }

            List<Curve> parts;
            if (curve is Arc arc)
            {
                var at = Angle(arc, point);
                var sweep = CurveTrimmingExtensions.Sweep(arc);
                if (Math.Abs(arc.Center.DistanceTo(point) - arc.Radius) > tolerance || at > sweep)
                {
                    return new List<Curve> { curve };
                }

                parts = new List<Curve> { Arc.Create(start, point, ArcPoint(arc, at / 2)), Arc.Create(point, end, ArcPoint(arc, (at + sweep) / 2)) };
            }
            else
            {
                var line = (Line)curve;
                var along = (point - start).DotProduct(line.Direction);
                if ((start + line.Direction * along).DistanceTo(point) > tolerance || along < 0 || along > line.Length)
                {
                    return new List<Curve> { curve };
                }

                parts = new List<Curve> { Line.CreateBound(start, point), Line.CreateBound(point, end) };
            }

            if (!keepDirection)
            {
                parts.Reverse();
            }

            return parts;
        }

        /// <summary>Where the line meets the planar face, within its edges; none for other curves or faces.</summary>
        public static List<XYZ> GetIntersections(this Curve curve, Face face)
        {
            if (face is not PlanarFace planar)
            {
                return new List<XYZ>();
            }

            var point = IntersectionUtils.CurvePlaneIntersection(curve, face.GetPlane(), false);
            return point != null && PolygonUtils.IsInside(face.GetEdgesAsCurveLoops(), planar.FaceNormal, point, VectorUtils.Tolerance)
                ? new List<XYZ> { point }
                : new List<XYZ>();
        }

        /// <summary>Whether the lines cross, touch or overlap.</summary>
        public static bool IsCurvesIntersectingInAnyWay(this Curve curve, Curve other)
        {
            return curve.GetIntersectPointsReal(other).Count > 0;
        }

        /// <summary>
        /// The points the lines share: the crossing point, or the ends of their overlap when they run
        /// along each other. Other curves share none.
        /// </summary>
        public static List<XYZ> GetIntersectPointsReal(this Curve curve, Curve other)
        {
            var result = new List<XYZ>();
            if (curve is not Line first || other is not Line second)
            {
                return result;
            }

            XYZ p = first.GetEndPoint(0), q = second.GetEndPoint(0), d1 = first.Direction, d2 = second.Direction;
            var cross = d1.CrossProduct(d2);
            if (cross.GetLength() < 1e-9)
            {
                // Along each other: the ends of either lying on the other.
                foreach (var end in new[] { first.GetEndPoint(0), first.GetEndPoint(1), second.GetEndPoint(0), second.GetEndPoint(1) })
                {
                    if (IsOn(first, end) && IsOn(second, end) && !result.Any(r => r.IsAlmostEqualTo(end)))
                    {
                        result.Add(end);
                    }
                }

                return result;
            }

            var t = (q - p).CrossProduct(d2).DotProduct(cross) / cross.DotProduct(cross);
            var point = p + d1 * t;
            if (IsOn(first, point) && IsOn(second, point))
            {
                result.Add(point);
            }

            return result;
        }

        /// <summary>Whether each curve ends where the next begins, the last where the first begins.</summary>
        public static bool IsClosedLoop(this List<Curve> curves, double tolerance = VectorUtils.Tolerance)
        {
            return curves.Count > 0 && curves.Select((c, i) => c.GetEndPoint(1).IsAlmostEqualTo(curves[(i + 1) % curves.Count].GetEndPoint(0), tolerance)).All(b => b);
        }

        public static bool CheckIfLoopIsClosed(this List<Curve> curves, double? tolerance = null)
        {
            return curves.IsClosedLoop(tolerance ?? VectorUtils.Tolerance);
        }

        /// <summary>
        /// The chain run backwards: in reverse order, and with makeArcCurveClockwise each curve
        /// reversed too, so that an arc that turned anticlockwise turns clockwise.
        /// </summary>
        public static List<Curve> ReverseCurves(this List<Curve> curves, bool makeArcCurveClockwise)
        {
            var result = curves.Select(c => makeArcCurveClockwise ? c.CreateReversed() : c).ToList();
            result.Reverse();
            return result;
        }

        /// <summary>
        /// The curves chained end to start into one loop that runs clockwise seen against the
        /// normal xDirection × yDirection, starting at its lowest point in yDirection (the leftmost
        /// in xDirection of equals). Curves that do not join the chain are left out; with
        /// keepStart, the loop starts with the first curve given.
        /// </summary>
        public static List<Curve> MakeCurvesGoClockwiseByLowestLeftPoint(this List<Curve> curves, XYZ xDirection, XYZ yDirection, double tolerance, bool keepStart, Document doc)
        {
            var chain = Chain(curves, tolerance);
            if (chain.Count == 0)
            {
                return chain;
            }

            if (chain.SignedArea(xDirection.CrossProduct(yDirection)) > 0)
            {
                chain = chain.ReverseCurves(true);
            }

            if (keepStart)
            {
                return chain;
            }

            var start = chain.Select((c, i) => (c.GetEndPoint(0), i))
                .OrderBy(p => Math.Round(p.Item1.DotProduct(yDirection) / tolerance))
                .ThenBy(p => p.Item1.DotProduct(xDirection))
                .First().i;
            return chain.Skip(start).Concat(chain.Take(start)).ToList();
        }

        /// <summary>
        /// The area the chain of curves encloses seen against the normal: positive where it runs
        /// counterclockwise. An arc counts by its chords through its middle point.
        /// </summary>
        public static double SignedArea(this List<Curve> chain, XYZ normal)
        {
            var points = chain.SelectMany(c => c is Arc ? new[] { c.GetEndPoint(0), c.MiddlePoint() } : new[] { c.GetEndPoint(0) }).ToList();
            return points.Select((p, i) => p.CrossProduct(points[(i + 1) % points.Count]).DotProduct(normal)).Sum() / 2;
        }

        /// <summary>
        /// The curves (nulls left out) joined end to start from the first, each turned round where it
        /// meets the chain with its end, until none meets the chain's end.
        /// </summary>
        internal static List<Curve> Chain(List<Curve> curves, double tolerance)
        {
            var rest = curves.Where(c => c != null).ToList();
            var chain = new List<Curve>();
            if (rest.Count == 0)
            {
                return chain;
            }

            chain.Add(rest[0]);
            rest.RemoveAt(0);
            while (rest.Count > 0)
            {
                var end = chain.Last().GetEndPoint(1);
                var next = rest.FindIndex(c => c.GetEndPoint(0).IsAlmostEqualTo(end, tolerance) || c.GetEndPoint(1).IsAlmostEqualTo(end, tolerance));
                if (next < 0)
                {
                    break;
                }

                var curve = rest[next];
                rest.RemoveAt(next);
                chain.Add(curve.GetEndPoint(0).IsAlmostEqualTo(end, tolerance) ? curve : curve.CreateReversed());
            }

            return chain;
        }

        private static bool IsOn(Line line, XYZ point)
        {
            var along = (point - line.GetEndPoint(0)).DotProduct(line.Direction);
            return along >= -VectorUtils.Tolerance && along <= line.Length + VectorUtils.Tolerance
                   && (line.GetEndPoint(0) + line.Direction * along).IsAlmostEqualTo(point, VectorUtils.Tolerance);
        }

        /// <summary>The angle about the arc's normal from its start to the point, 0 to 2 pi.</summary>
        internal static double Angle(Arc arc, XYZ point)
        {
            XYZ from = arc.GetEndPoint(0) - arc.Center, v = point - arc.Center;
            var angle = Math.Atan2(arc.Normal.DotProduct(from.CrossProduct(v)), from.DotProduct(v));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        /// <summary>The point of the arc's circle the angle about its normal from its start.</summary>
        internal static XYZ ArcPoint(Arc arc, double angle)
        {
            return arc.Center + Transform.CreateRotation(arc.Normal, angle).OfVector(arc.GetEndPoint(0) - arc.Center);
        }
    }
}
