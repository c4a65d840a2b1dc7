using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.Extensions
{
    /// <summary>
    /// What the cutting of sheets asks of lines and arcs: lengthening, turning, projecting,
    /// comparing and chaining them.
    /// </summary>
    public static class CurveTrimmingExtensions
    {
        /// <summary>
        /// The curve made longer by the lengths at its start and its end (shorter where they are
        /// negative); an arc keeps its circle.
        /// </summary>
        public static Curve LengthenCurve(this Curve curve, double atStart, double atEnd)
        {
            XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
            if (curve is Arc arc)
            {
                double from = -atStart / arc.Radius, to = Sweep(arc) + atEnd / arc.Radius;
                return Arc.Create(CurveLoopExtensions.ArcPoint(arc, from), CurveLoopExtensions.ArcPoint(arc, to), CurveLoopExtensions.ArcPoint(arc, (from + to) / 2));
            }

            var direction = (end - start).Normalize();
            return Line.CreateBound(start - direction * atStart, end + direction * atEnd);
        }

        public static bool AreParallel(this XYZ first, XYZ second)
        {
            return first.Normalize().CrossProduct(second.Normalize()).GetLength() < VectorUtils.Tolerance;
        }

        /// <summary>Whether the arc turns clockwise seen from the tip of the normal.</summary>
        public static bool IsArcClocwise(this Arc arc, XYZ normal)
        {
            return arc.Normal.DotProduct(normal) < 0;
        }

        /// <summary>An arc turned to run clockwise about the normal; any other curve as it is.</summary>
        public static Curve MakeArcClockwise(this Curve curve, XYZ normal)
        {
            return curve is Arc arc && !arc.IsArcClocwise(normal) ? curve.CreateReversed() : curve;
        }

        /// <summary>Whether the curve lies along the other one, within the tolerance.</summary>
        public static bool IsOnCurve(this Curve curve, Curve other, double tolerance)
        {
            return new[] { 0, 0.5, 1 }.All(t => Distance(other, PointAt(curve, t)) <= tolerance);
        }

        /// <summary>Whether the two curves overlap, one lying along the other.</summary>
        public static bool IsOnCurveByIntersection(this Curve curve, Curve other)
        {
            return curve.IsOnCurve(other, VectorUtils.Tolerance) || other.IsOnCurve(curve, VectorUtils.Tolerance);
        }

        /// <summary>The same curve, either way round, within the tolerance.</summary>
        public static bool AreEqual(this Curve curve, Curve other, double tolerance)
        {
            return curve.GetType() == other.GetType() && curve.IsOnCurve(other, tolerance) && other.IsOnCurve(curve, tolerance);
        }

        /// <summary>The same curves, in any order and either way round.</summary>
        public static bool AreEqual(this List<Curve> curves, List<Curve> other)
        {
            return curves.Count == other.Count
                   && curves.All(c => other.Any(o => c.AreEqual(o, VectorUtils.Tolerance)))
                   && other.All(o => curves.Any(c => o.AreEqual(c, VectorUtils.Tolerance)));
        }

        /// <summary>The end point the curves share; null when they do not touch.</summary>
        public static XYZ GetConnectionPoint(this Curve curve, Curve other)
        {
            return new[] { curve.GetEndPoint(0), curve.GetEndPoint(1) }
                .FirstOrDefault(p => p.AreEqual(other.GetEndPoint(0)) || p.AreEqual(other.GetEndPoint(1)));
        }

        /// <summary>The curves' end points, and for arcs the points at each quarter between.</summary>
        public static List<XYZ> GetAllPointsOfCurves(this List<Curve> curves)
        {
            return curves.SelectMany(c => c is Arc ? new[] { 0, 0.25, 0.5, 0.75, 1 }.Select(t => PointAt(c, t)) : new[] { c.GetEndPoint(0), c.GetEndPoint(1) })
                .ToList();
        }

        /// <summary>A closed loop of arcs of one circle.</summary>
        public static bool IsRoundHole(this List<Curve> curves)
        {
            if (curves.Count == 0 || !curves.All(c => c is Arc))
            {
                return false;
            }

            var first = (Arc)curves[0];
            var chain = CurveLoopExtensions.Chain(curves, VectorUtils.Tolerance);
            return curves.Cast<Arc>().All(a => a.Center.AreEqual(first.Center) && Math.Abs(a.Radius - first.Radius) < VectorUtils.Tolerance)
                   && chain.Count == curves.Count
                   && chain[chain.Count - 1].GetEndPoint(1).AreEqual(chain[0].GetEndPoint(0));
        }

        /// <summary>
        /// The curves chained from the first, each turned to start where the one before ends; the
        /// curves the chain does not reach follow as they are. With joinCollinear, collinear lines
        /// that follow one another become one.
        /// </summary>
        public static List<Curve> GetContiguosCurves(this List<Curve> curves, bool joinCollinear)
        {
            var chain = CurveLoopExtensions.Chain(curves, VectorUtils.Tolerance);
            chain.AddRange(curves.Where(c => !chain.Any(l => l.IsOnCurve(c, VectorUtils.Tolerance) && c.IsOnCurve(l, VectorUtils.Tolerance))));
            return joinCollinear ? chain.ConnectConnectedParallelCurves() : chain;
        }

        /// <summary>The angle an arc sweeps about its normal, up to a full turn.</summary>
        internal static double Sweep(Arc arc)
        {
            XYZ from = arc.GetEndPoint(0) - arc.Center, to = arc.GetEndPoint(1) - arc.Center;
            var angle = Math.Atan2(arc.Normal.DotProduct(from.CrossProduct(to)), from.DotProduct(to));
            return angle <= VectorUtils.Tolerance ? angle + 2 * Math.PI : angle;
        }

        /// <summary>The point the fraction of the way along the curve.</summary>
        internal static XYZ PointAt(Curve curve, double fraction)
        {
            return curve is Arc arc
                ? CurveLoopExtensions.ArcPoint(arc, Sweep(arc) * fraction)
                : curve.GetEndPoint(0) + (curve.GetEndPoint(1) - curve.GetEndPoint(0)) * fraction;
        }

        private static double Distance(Curve curve, XYZ point)
        {
            if (curve is Arc arc)
            {
                var inPlane = point - arc.Normal * (point - arc.Center).DotProduct(arc.Normal) - arc.Center;
                return CurveLoopExtensions.Angle(arc, point) <= Sweep(arc) + VectorUtils.Tolerance && !inPlane.IsZeroLength()
                    ? point.DistanceTo(arc.Center + inPlane.Normalize() * arc.Radius)
                    : Math.Min(point.DistanceTo(curve.GetEndPoint(0)), point.DistanceTo(curve.GetEndPoint(1)));
            }

            XYZ start = curve.GetEndPoint(0), way = curve.GetEndPoint(1) - start;
            var t = Math.Max(0, Math.Min(1, (point - start).DotProduct(way) / way.DotProduct(way)));
            return point.DistanceTo(start + way * t);
        }
    }
}
