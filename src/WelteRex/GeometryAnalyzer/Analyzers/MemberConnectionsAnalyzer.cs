using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.Analyzers;

/// <summary>
/// Where members meet: a member whose end lies flat on another's side is marked on that side.
/// </summary>
public static class MemberConnectionsAnalyzer
{
    private const double Tolerance = 1e-6;

    /// <summary>
    /// Adds to each member's markings the members whose ends stand on its sides: on the side they
    /// stand on, the lines across the member at the other's two sides (over the other's width and
    /// over the side's full width), and the meeting's centre lines across and along the member.
    /// </summary>
    public static void CollectMarkings(List<IParsedBeam> beams)
    {
        foreach (var member in beams)
        {
            foreach (var other in beams.Where(b => b != member))
            {
                foreach (var (end, type) in new[] { (other.BP.Left, MarkingInfoType.BEAM_END1_CONNECTION), (other.BP.Right, MarkingInfoType.BEAM_END2_CONNECTION) })
                {
                    var marking = Marking(member, other, end, type);
                    if (marking != null)
                    {
                        member.BeamMarkings().Add(marking);
                    }
                }
            }
        }
    }

    private static MarkingInfo Marking(IParsedBeam member, IParsedBeam other, Plane end, MarkingInfoType type)
    {
        var position = CutPosition.NONE;
        var side = member.BP.FindPlaneByNormal(end.Normal.Negate(), ref position);
        if (side == null || position == CutPosition.END1 || position == CutPosition.END2 || end.Origin.DistanceTo(side) > Tolerance)
        {
            return null;
        }

        XYZ along = member.LoctionLineDirection(), across = side.Normal.CrossProduct(along);
        var footprint = Points(other).Where(p => p.DistanceTo(side) < Tolerance).ToList();
        var face = Points(member).Where(p => p.DistanceTo(side) < Tolerance).ToList();
        if (footprint.Count == 0 || face.Count == 0)
        {
            return null;
        }

        var (s0, s1) = Range(footprint, side.Origin, along);
        var (t0, t1) = Range(footprint, side.Origin, across);
        var (u0, u1) = Range(face, side.Origin, along);
        var (w0, w1) = Range(face, side.Origin, across);
        if (s1 < u0 + Tolerance || s0 > u1 - Tolerance || t1 < w0 + Tolerance || t0 > w1 - Tolerance)
        {
            return null;
        }

        XYZ At(double s, double t) => side.Origin + along * s + across * t;
        return new MarkingInfo
        {
            Beam = other,
            MarkType = type,
            Position = position,
            PerpedicularCurvesToLc = [Line.CreateBound(At(s0, t0), At(s0, t1)), Line.CreateBound(At(s1, t0), At(s1, t1))],
            PerpedicularCurvesToLcFullWidth = [Line.CreateBound(At(s0, w0), At(s0, w1)), Line.CreateBound(At(s1, w0), At(s1, w1))],
            CenterCurvePerpedicularToLc = Line.CreateBound(At((s0 + s1) / 2, t0), At((s0 + s1) / 2, t1)),
            CenterParallelCurve = Line.CreateBound(At(s0, (t0 + t1) / 2), At(s1, (t0 + t1) / 2))
        };
    }

    private static List<XYZ> Points(IParsedBeam beam)
    {
        return beam.Faces.SelectMany(f => f.EdgesAllAsCurves).SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
    }

    private static (double, double) Range(List<XYZ> points, XYZ origin, XYZ direction)
    {
        var values = points.Select(p => (p - origin).DotProduct(direction)).ToList();
        return (values.Min(), values.Max());
    }
}
