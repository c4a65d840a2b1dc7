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
        return loops.OrderByDescending(loop => Math.Abs(loop.SignedArea(allCurvesPlaneNormal))).FirstOrDefault() ?? new List<Curve>();
    }

    /// <summary>
    /// The loop's curves chained end to start, turning clockwise as the frame is seen from its
    /// front, from its lowest left point (or, with keepStart, from its first curve).
    /// </summary>
    public static List<Curve> MakeCurvesGoClockwiseByLowestLeftPoint(List<Curve> curves, XYZ leftToRight, XYZ bottomToTop,
        double tolerance, bool keepStart, Document doc)
    {
        return curves.MakeCurvesGoClockwiseByLowestLeftPoint(leftToRight, bottomToTop, tolerance, keepStart, doc);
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

            var direction = current.Direction();
            var next = curves
                .Select(c => c.GetEndPoint(0).DistanceTo(end) <= mergeDistance ? c
                    : c.GetEndPoint(1).DistanceTo(end) <= mergeDistance ? Line.CreateBound(c.GetEndPoint(1), c.GetEndPoint(0)) : null)
                .Where(c => c != null && !SameLine(c, current, mergeDistance))
                .Where(c => !ignoreOpposite || !c.Direction().Negate().AreEqual(direction))
                .OrderBy(c => Turn(direction, c.Direction(), normal) * (turnRight ? 1 : -1))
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

    private static bool SameLine(Curve first, Curve second, double mergeDistance)
    {
        return first.GetEndPoint(0).DistanceTo(second.GetEndPoint(0)) <= mergeDistance
               && first.GetEndPoint(1).DistanceTo(second.GetEndPoint(1)) <= mergeDistance;
    }
}
