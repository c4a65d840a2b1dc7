using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.GeometryAnalyzer.Analyzers;

public static class CurvesAnalyzer
{
    /// <summary>
    /// The closed outer contour through the start curve, traced over the connected curves of one
    /// plane: at each corner the walk turns as far right, or else as far left, as it can, and of
    /// the two loops the one enclosing more area is the outline. Curves meet where their ends lie
    /// within maxMergeDistance; curves shorter than the document's short-curve tolerance are left
    /// out, and so, with ignoreCurvesOppositeDirection, are turns straight back. Empty when no
    /// closed loop is found.
    /// </summary>
    public static List<Curve> FindContourLoop(Curve startCurve, List<Curve> allCurves, XYZ allCurvesPlaneNormal,
        bool ignoreCurvesOppositeDirection, double maxMergeDistance, Document docMain)
    {
        if (startCurve == null)
        {
            return new List<Curve>();
        }

        var curves = allCurves.Where(c => c.Length >= docMain.Application.ShortCurveTolerance).ToList();
        var loops = new[] { true, false }
            .Select(turnRight => Walk(startCurve, curves, allCurvesPlaneNormal, ignoreCurvesOppositeDirection, maxMergeDistance, turnRight))
            .Where(loop => loop != null)
            .ToList();
        return loops.OrderByDescending(loop => Math.Abs(Area(loop, allCurvesPlaneNormal))).FirstOrDefault() ?? new List<Curve>();
    }

    /// <summary>
    /// The loop's curves chained end to start, turning clockwise as the frame is seen from its
    /// front (LeftToRight to the right, BottomToTop up), and starting at its lowest point, the
    /// leftmost of equally low ones (with leftFirst: at the leftmost, the lowest of those). Curves
    /// shorter than the document's short-curve tolerance, and those that do not continue the chain,
    /// are left out.
    /// </summary>
    public static List<Curve> MakeCurvesGoClockwiseByLowestLeftPoint(List<Curve> curves, XYZ leftToRight, XYZ bottomToTop,
        double tolerance, bool leftFirst, Document doc)
    {
        var rest = curves.Where(c => c.Length >= doc.Application.ShortCurveTolerance).ToList();
        if (rest.Count == 0)
        {
            return new List<Curve>();
        }

        var chain = new List<Curve> { rest[0] };
        rest.RemoveAt(0);
        while (rest.Count > 0)
        {
            var end = chain[chain.Count - 1].GetEndPoint(1);
            var next = rest.FirstOrDefault(c => c.GetEndPoint(0).DistanceTo(end) <= tolerance || c.GetEndPoint(1).DistanceTo(end) <= tolerance);
            if (next == null)
            {
                break;
            }

            rest.Remove(next);
            chain.Add(next.GetEndPoint(0).DistanceTo(end) <= tolerance ? next : next.CreateReversed());
        }

        var normal = leftToRight.CrossProduct(bottomToTop);
        var points = chain.SelectMany(c => c is Arc arc
            ? new[] { c.GetEndPoint(0), arc.Center + (arc.XDirection * Math.Cos(arc.SweepAngle / 2) + arc.YDirection * Math.Sin(arc.SweepAngle / 2)) * arc.Radius }
            : new[] { c.GetEndPoint(0) }).ToList();
        var turn = points.Select((p, i) => (p - points[0]).CrossProduct(points[(i + 1) % points.Count] - points[0]).DotProduct(normal)).Sum();
        if (turn > 0)
        {
            chain = chain.Select(c => c.CreateReversed()).Reverse().ToList();
        }

        double U(Curve c) => Math.Round(c.GetEndPoint(0).DotProduct(leftToRight) / tolerance);
        double V(Curve c) => Math.Round(c.GetEndPoint(0).DotProduct(bottomToTop) / tolerance);
        var first = leftFirst
            ? chain.OrderBy(U).ThenBy(V).First()
            : chain.OrderBy(V).ThenBy(U).First();
        var start = chain.IndexOf(first);
        return chain.Skip(start).Concat(chain.Take(start)).ToList();
    }

    private static List<Curve> Walk(Curve start, List<Curve> curves, XYZ normal, bool ignoreOpposite, double mergeDistance, bool turnRight)
    {
        var loop = new List<Curve> { start };
        var current = start;
        for (var step = 0; step <= curves.Count; step++)
        {
            var end = current.GetEndPoint(1);
            if (loop.Count > 1 && end.DistanceTo(start.GetEndPoint(0)) <= mergeDistance)
            {
                return loop;
            }

            var direction = Direction(current);
            var next = curves
                .Select(c => c.GetEndPoint(0).DistanceTo(end) <= mergeDistance ? c
                    : c.GetEndPoint(1).DistanceTo(end) <= mergeDistance ? Line.CreateBound(c.GetEndPoint(1), c.GetEndPoint(0)) : null)
                .Where(c => c != null && !SameLine(c, current, mergeDistance))
                .Where(c => !ignoreOpposite || !Direction(c).Negate().AreEqual(direction))
                .OrderBy(c => Turn(direction, Direction(c), normal) * (turnRight ? 1 : -1))
                .FirstOrDefault();
            if (next == null)
            {
                return null;
            }

            loop.Add(next);
            current = next;
        }

        return null;
    }

    /// <summary>The signed turn from one direction to the next about the normal, -pi to pi; left is positive.</summary>
    private static double Turn(XYZ from, XYZ to, XYZ normal)
    {
        return Math.Atan2(from.CrossProduct(to).DotProduct(normal), from.DotProduct(to));
    }

    private static XYZ Direction(Curve curve)
    {
        return (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
    }

    private static bool SameLine(Curve first, Curve second, double mergeDistance)
    {
        return first.GetEndPoint(0).DistanceTo(second.GetEndPoint(0)) <= mergeDistance
               && first.GetEndPoint(1).DistanceTo(second.GetEndPoint(1)) <= mergeDistance;
    }

    private static double Area(List<Curve> loop, XYZ normal)
    {
        var origin = loop[0].GetEndPoint(0);
        return loop.Sum(c => (c.GetEndPoint(0) - origin).CrossProduct(c.GetEndPoint(1) - origin).DotProduct(normal)) / 2;
    }
}
