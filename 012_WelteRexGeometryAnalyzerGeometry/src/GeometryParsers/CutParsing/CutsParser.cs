using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing;

/// <summary>
/// Turns the cuts a precollector found on a member into the cuts machines read, measured against
/// the member's bounding planes (its own box: Left its start end, Right its far end, Bottom and
/// Top beside it in the frame's plane, Back and Front across the frame's normal). A cut's side
/// planes are the member's sides next to the face it is cut from (GetCrossMessPlanes), the lower
/// one the right. Kinds without a class of their own stay as collected.
/// </summary>
public static class CutsParser
{
    private const double Tolerance = 1e-6;

    /// <summary>
    /// Null for a square end of a member along one of the frame's axes: it needs no cut. An
    /// angled member keeps its square ends, as its outline is drawn from the cuts at both ends.
    /// </summary>
    public static ICut Parse(CutInfo cut, BoundingPlanes planes, FrameVectors fv)
    {
        switch (cut.Type)
        {
            case CutType.MachineOperation:
                var endCut = EndCut(cut, planes);
                var angled = !IsAlong(planes.Right.Normal, fv.LeftToRight) && !IsAlong(planes.Right.Normal, fv.BottomToTop);
                if (angled)
                {
                    return endCut;
                }

                endCut.Type = CutType.StudCutPlaneType;
                var square = Math.Abs(endCut.Angle - Math.PI / 2) < Tolerance && Math.Abs(endCut.Bevel - Math.PI / 2) < Tolerance;
                return square ? null : endCut;
            case CutType.HoleCut:
                return Drill(cut, planes);
            case CutType.RectangularOpening:
                return Opening(cut, planes);
            case CutType.SeatCut:
                return Seat(cut, planes);
            default:
                return cut;
        }
    }

    /// <summary>
    /// Angle and Bevel are the angles, seen from inside the member, between its axis and the cut
    /// face's trace on a plane across the frame's normal and on one along it.
    /// </summary>
    private static MachineOperation EndCut(CutInfo cut, BoundingPlanes planes)
    {
        var face = cut.MainFace;
        var plane = Plane.CreateByNormalAndOrigin(face.N, Points(face).First());
        var isStart = face.N.DotProduct(planes.Right.Normal) < 0;
        var along = Math.Abs(face.N.DotProduct(planes.Right.Normal));
        var sign = isStart ? 1 : -1;
        var centre = planes.Centre;
        var axisPoint = centre + planes.Right.Normal * (face.N.DotProduct(plane.Origin - centre) / face.N.DotProduct(planes.Right.Normal));
        return new MachineOperation
        {
            Position = isStart ? CutPosition.END1 : CutPosition.END2,
            Angle = Math.Atan2(along, sign * face.N.DotProduct(planes.Top.Normal)),
            Bevel = Math.Atan2(along, sign * face.N.DotProduct(planes.Front.Normal)),
            MainFacePlane = plane,
            CutFaces = { face },
            InsertionPoint = axisPoint,
            DistanceFromStart1 = axisPoint.DistanceTo(planes.Left, false, 1),
            // Where the face meets the member's front side, the side opposite its back.
            DistanceFromStartOnOposideSide = Points(face).Where(p => p.DistanceTo(planes.Front, false, 1) < Tolerance)
                .DefaultIfEmpty(axisPoint).Min(p => p.DistanceTo(planes.Left, false, 1)),
            DistanceFromEnd1 = axisPoint.DistanceTo(planes.Right, false, 1),
            CutDepth = ParsedElement.Extent(Points(face), planes.Top.Normal),
            CutWidth = ParsedElement.Extent(Points(face), planes.Front.Normal),
            CutWidthByOppositeSide = ParsedElement.Extent(Points(face), planes.Front.Normal)
        };
    }

    private static DrillCut Drill(CutInfo cut, BoundingPlanes planes)
    {
        var main = cut.MainFace;
        var arc = InnerLoop(main, cut).OfType<Arc>().First();
        var positionPlane = Plane.CreateByNormalAndOrigin(main.N, arc.Center);
        var position = planes.FindPositionByNormal(main.N);
        var (right, left) = SidePlanes(planes, position);
        return new DrillCut
        {
            Position = position,
            CutData = cut,
            CutPositionPlane = positionPlane,
            crossMeasPlane1 = right,
            InsertionPoint = arc.Center,
            Diameter = 2 * arc.Radius,
            Radius = arc.Radius,
            Depth = cut.Faces.Where(f => f.F is CylindricalFace).SelectMany(Points).Max(p => p.DistanceTo(positionPlane, false, 1)),
            DistanceFromStart1 = arc.Center.DistanceTo(planes.Left, false, 1),
            CrossMeas1 = arc.Center.DistanceTo(right, false, 1),
            CrossMeas2 = arc.Center.DistanceTo(left, false, 1)
        };
    }

    private static RectHoleCut Opening(CutInfo cut, BoundingPlanes planes)
    {
        var main = cut.MainFace;
        var loop = InnerLoop(main, cut);
        var corners = loop.Select(c => c.GetEndPoint(0)).ToList();
        var positionPlane = Plane.CreateByNormalAndOrigin(main.N, corners[0]);
        var position = planes.FindPositionByNormal(main.N);
        var (right, left) = SidePlanes(planes, position);
        return new RectHoleCut
        {
            Position = position,
            OpeningLoopOnPositionPlane = loop,
            LeftSidePlane = left,
            RightSidePlane = right,
            CutPositionPlane = positionPlane,
            InsertionPoint = corners.Aggregate(XYZ.Zero, (sum, p) => sum + p) / corners.Count,
            DistanceFromStart1 = corners.Min(p => p.DistanceTo(planes.Left, false, 1)),
            CutDepth = cut.Faces.Except(new[] { main }).SelectMany(Points).Max(p => p.DistanceTo(positionPlane, false, 1)),
            CutWidth = ParsedElement.Extent(corners, right.Normal),
            CutLenght = ParsedElement.Extent(corners, planes.Right.Normal)
        };
    }

    private static SeatCut Seat(CutInfo cut, BoundingPlanes planes)
    {
        var centre = cut.MainFace;
        var position = planes.FindPositionByNormal(centre.N);
        var positionPlane = planes.GetBoundingPlaneByPosition(position);
        var (right, left) = SidePlanes(planes, position);
        var edges = centre.F.GetEdgesAsCurves().ToList();
        var across = edges.Where(e => Math.Abs((e.GetEndPoint(1) - e.GetEndPoint(0)).Normalize().DotProduct(planes.Right.Normal)) < Tolerance)
            .OrderBy(e => e.GetEndPoint(0).DistanceTo(planes.Left, false, 1)).ToList();
        var along = edges.Except(across).OrderBy(e => e.GetEndPoint(0).DistanceTo(left, false, 1)).ToList();
        var points = Points(centre).ToList();
        return new SeatCut
        {
            Position = position,
            CenterFace = centre,
            LeftSidePlane = left,
            RightSidePlane = right,
            CutPositionPlane = positionPlane,
            DistanceFromStart1 = points.Min(p => p.DistanceTo(planes.Left, false, 1)),
            CutWidth = ParsedElement.Extent(points, right.Normal),
            CutDepth = points[0].DistanceTo(positionPlane, false, 1),
            CutLenght = ParsedElement.Extent(points, planes.Right.Normal),
            Angle = Math.Asin(Math.Min(1, Math.Abs(cut.Faces.First(f => f != centre).N.DotProduct(planes.Right.Normal)))),
            BottomSideCenterFaceCurve = across.FirstOrDefault(),
            TopSideCenterFaceCurve = across.LastOrDefault(),
            LeftSideCenterFaceCurve = along.FirstOrDefault(),
            RightSideCenterFaceCurve = along.LastOrDefault()
        };
    }

    /// <summary>The face's inner loop that the cut's other faces line.</summary>
    private static List<Curve> InnerLoop(FaceInfo face, CutInfo cut)
    {
        var lining = cut.Faces.Where(f => f != face).SelectMany(f => f.F.GetEdgesAsCurves()).ToList();
        return face.F.GetEdgesAsCurveLoops()
            .FirstOrDefault(l => !l.IsCounterclockwise(face.N) && l.Any(c => lining.Any(o => c.AreEqual(o, VectorUtils.Tolerance))))
            ?.ToList() ?? new List<Curve>();
    }

    /// <summary>The member's sides next to its face at the position: the lower the right one.</summary>
    private static (Plane Right, Plane Left) SidePlanes(BoundingPlanes planes, CutPosition position)
    {
        Plane right = null, left = null;
        planes.GetCrossMessPlanes(position, ref right, ref left);
        return (right, left);
    }

    private static bool IsAlong(XYZ first, XYZ second) => Math.Abs(Math.Abs(first.DotProduct(second)) - 1) < Tolerance;

    internal static IEnumerable<XYZ> Points(FaceInfo face) => face.F.GetEdgesAsCurves().Select(c => c.GetEndPoint(0));
}
