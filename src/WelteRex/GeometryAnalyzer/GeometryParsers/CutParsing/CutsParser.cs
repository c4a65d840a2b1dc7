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
    /// The machines' cuts for a collected one: none for a square end of a member along one of the
    /// frame's axes, as it needs no cut. An angled member keeps its square ends, as its outline is
    /// drawn from the cuts at both ends; so a pointed end of it stays two end cuts, and a V notch
    /// into it is sawn face by face, as a birds mouth.
    /// </summary>
    public static IEnumerable<ICut> Parse(CutInfo cut, BoundingPlanes planes, FrameVectors fv)
    {
        var angled = !IsAlong(planes.Right.Normal, fv.LeftToRight) && !IsAlong(planes.Right.Normal, fv.BottomToTop);
        switch (cut.Type)
        {
            case CutType.MachineOperation:
                var endCut = EndCut(cut.MainFace, planes);
                if (angled)
                {
                    return [endCut];
                }

                endCut.Type = CutType.StudCutPlaneType;
                var square = Math.Abs(endCut.Angle - Math.PI / 2) < Tolerance && Math.Abs(endCut.Bevel - Math.PI / 2) < Tolerance;
                return square ? [] : [endCut];
            case CutType.HoleCut:
                return [Drill(cut, planes)];
            case CutType.RectangularOpening:
                return [Opening(cut, planes)];
            case CutType.SeatCut:
                return [Seat(cut, planes)];
            case CutType.VCut when angled:
                var pointed = cut.Faces.All(f => f.N.DotProduct(planes.Right.Normal) * cut.MainFace.N.DotProduct(planes.Right.Normal) > 0);
                return cut.Faces.Select(f => pointed ? EndCut(f, planes) : SideCut(f, SideOf(f, planes, false), planes, CutType.BirdsMouth));
            case CutType.VCut:
                return [VCut(cut, planes)];
            case CutType.AlongSideCut or CutType.LongitudinalSaws when SideOf(cut.MainFace, planes, true) == CutPosition.NONE:
                // A face along the member on none of its sides, such as a groove's floor, is no saw cut.
                return [];
            case CutType.AlongSideCut:
                var along = SideCut(cut.MainFace, SideOf(cut.MainFace, planes, true), planes, cut.Type);
                // Its blade runs along the axis, tilted by Angle from the side it enters.
                along.Angle = Tilt(cut.MainFace, planes.GetBoundingPlaneByPosition(along.Position));
                return [along];
            case CutType.LongitudinalSaws:
                return [Rip(cut, planes)];
            case CutType.RectangularOpeningOnEnd:
                return [Cutout(cut, planes)];
            case CutType.SlotCutoutOnEnd:
                return [EndSlot(cut, planes)];
            case CutType.Profile:
                return [Profile(cut, planes)];
            default:
                return [cut];
        }
    }

    /// <summary>
    /// Angle and Bevel are the angles, seen from inside the member, between its axis and the cut
    /// face's trace on a plane across the frame's normal and on one along it.
    /// </summary>
    private static MachineOperation EndCut(FaceInfo face, BoundingPlanes planes)
    {
        var plane = Plane.CreateByNormalAndOrigin(face.N, Points(face).First());
        var isStart = face.N.DotProduct(planes.Right.Normal) < 0;
        var (angle, bevel) = Angles(face.N, planes);
        var centre = planes.Centre;
        var axisPoint = centre + planes.Right.Normal * (face.N.DotProduct(plane.Origin - centre) / face.N.DotProduct(planes.Right.Normal));
        return new MachineOperation
        {
            Position = isStart ? CutPosition.END1 : CutPosition.END2,
            Angle = angle,
            Bevel = bevel,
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

    /// <summary>A face's Angle and Bevel as an end cut's.</summary>
    private static (double Angle, double Bevel) Angles(XYZ normal, BoundingPlanes planes)
    {
        var along = normal.DotProduct(planes.Right.Normal);
        var sign = along < 0 ? 1 : -1;
        return (Math.Atan2(Math.Abs(along), sign * normal.DotProduct(planes.Top.Normal)), Math.Atan2(Math.Abs(along), sign * normal.DotProduct(planes.Front.Normal)));
    }

    /// <summary>
    /// A face sawn from the member's side at the position (Type the kind given): its line on that
    /// side runs from DistanceFromEnd1 on, InsertionPoint is the line's middle, CrossMeas2 the
    /// middle's distance from the upper side next to it, DepthV how deep the face reaches from the
    /// side. Angle and Bevel as an end cut's; Order the group a saw cut from that side is made in,
    /// as for end cuts: from the bottom first, from the top second, others third.
    /// </summary>
    private static MachineOperation SideCut(FaceInfo face, CutPosition position, BoundingPlanes planes, CutType type)
    {
        var side = planes.GetBoundingPlaneByPosition(position);
        var line = Trace(face, side, planes);
        var middle = (line.First() + line.Last()) / 2;
        var (angle, bevel) = Angles(face.N, planes);
        return new MachineOperation
        {
            Type = type,
            Position = position,
            Angle = angle,
            Bevel = bevel,
            MainFacePlane = Plane.CreateByNormalAndOrigin(face.N, middle),
            CutFaces = { face },
            InsertionPoint = middle,
            DistanceFromStart1 = middle.DistanceTo(planes.Left, false, 1),
            DistanceFromEnd1 = line[0].DistanceTo(planes.Left, false, 1),
            CrossMeas2 = middle.DistanceTo(SidePlanes(planes, position).Left, false, 1),
            DepthV = Points(face).Max(p => p.DistanceTo(side, false, 1)),
            Order = position == CutPosition.Bottom ? 1 : position == CutPosition.Top ? 2 : 3
        };
    }

    /// <summary>
    /// The two faces sawn each from the side it faces most, up to where they meet: the V's centre.
    /// </summary>
    private static VCutOperation VCut(CutInfo cut, BoundingPlanes planes)
    {
        var saws = cut.Faces.Select(f => SideCut(f, SideOf(f, planes, false), planes, cut.Type)).ToList();
        return new VCutOperation
        {
            CutFaces = cut.Faces,
            ReferenceSide1 = saws[0].Position,
            ReferenceSide2 = saws[1].Position,
            Angle1 = saws[0].Angle,
            Angle2 = saws[1].Angle,
            Bevel1 = saws[0].Bevel,
            Bevel2 = saws[1].Bevel,
            DistanceFromStart1 = saws[0].DistanceFromStart1,
            DistanceFromStart2 = saws[1].DistanceFromStart1,
            CrossMeas1 = saws[0].CrossMeas2,
            CrossMeas2 = saws[1].CrossMeas2,
            CutCenterDistanceFromLeftSide = saws[0].DepthV,
            CutCenterDistanceFromRightSide = saws[1].DepthV
        };
    }

    /// <summary>
    /// A face along the member sawn along its line on the side it stands most upright on, from
    /// the member's start and its lower side next to that one, Depth deep and tilted by Angle.
    /// </summary>
    private static LongitudinalSawingCut Rip(CutInfo cut, BoundingPlanes planes)
    {
        var face = cut.MainFace;
        var position = SideOf(face, planes, true);
        var side = planes.GetBoundingPlaneByPosition(position);
        var line = Trace(face, side, planes);
        return new LongitudinalSawingCut
        {
            Position = position,
            SawLine = Line.CreateBound(line.First(), line.Last()),
            ReferenceSide_X = planes.Left,
            ReferenceSide_Y = SidePlanes(planes, position).Right,
            CutPositionPlane = side,
            DistanceFromStart1 = line[0].DistanceTo(planes.Left, false, 1),
            Depth = Points(face).Max(p => p.DistanceTo(side, false, 1)),
            Angle = Tilt(face, side)
        };
    }

    /// <summary>
    /// A cut-out open to an end (EndCutPosition Top: the start, else the far end), its bottom the
    /// main face, its walls the faces reaching the end. LeftSidePlane and RightSidePlane are the
    /// lower and upper of the member's sides across the walls; WidthCurve the cut-out's mouth on
    /// the end, from the wall nearer the lower side (SlotBoundig.LeftPlane) to the other wall or
    /// the side it opens to; LfcplToEnd that wall's edge from the bottom to the end. Angle is the
    /// walls' angle to the end across them, Bevel their angle to the direction they run through
    /// the member: π/2 both when square.
    /// </summary>
    private static EndSlotCut EndSlot(CutInfo cut, BoundingPlanes planes)
    {
        var bottom = cut.MainFace;
        var walls = cut.Faces.Skip(1).ToList();
        var atStart = bottom.N.DotProduct(planes.Right.Normal) < 0;
        var end = atStart ? planes.Left : planes.Right;
        var (lower, upper) = Math.Abs(walls[0].N.DotProduct(planes.Top.Normal)) > Math.Abs(walls[0].N.DotProduct(planes.Front.Normal))
            ? (planes.Bottom, planes.Top)
            : (planes.Back, planes.Front);
        var left = walls.OrderBy(w => Points(w).First(p => BoundingPlanes.Lies(p, end)).DistanceTo(lower, false, 1)).First();
        var mouth = Points(left).First(p => BoundingPlanes.Lies(p, end));
        var far = walls.Count == 2
            ? walls.Except(new[] { left }).Select(w => Plane.CreateByNormalAndOrigin(w.N, Points(w).First())).Single()
            : left.N.DotProduct(upper.Normal) > 0 ? upper : lower;
        var inwards = Points(left).Where(p => !BoundingPlanes.Lies(p, end)).OrderBy(p => p.DistanceTo(mouth)).First();
        var width = Line.CreateBound(mouth, mouth.GetOnPlane(far, upper.Normal));
        var through = upper.Normal.CrossProduct(planes.Right.Normal);
        return new EndSlotCut
        {
            EndCutPosition = atStart ? CutPosition.Top : CutPosition.Bottom,
            SlotBoundig =
            {
                LeftPlane = Plane.CreateByNormalAndOrigin(left.N, mouth),
                SlotBoundigMainInfo = { ESP = Plane.CreateByNormalAndOrigin(bottom.N, Points(bottom).First()) },
                FacesPlanesInterectiosnInfo = { LfcplToEnd = Line.CreateBound(inwards, mouth) }
            },
            LeftSidePlane = lower,
            RightSidePlane = upper,
            WidthCurve = width,
            DistanceFromStart1 = cut.Faces.SelectMany(Points).Min(p => p.DistanceTo(planes.Left, false, 1)),
            CutWidth = width.Length,
            Angle = Math.Acos((inwards - mouth).Normalize().DotProduct(upper.Normal)),
            Bevel = Math.Acos(Math.Abs(left.N.DotProduct(through)))
        };
    }

    /// <summary>A square cut-out open to an end and a side (an end lap): its passes all CutLenght deep.</summary>
    private static RectHoleCut Cutout(CutInfo cut, BoundingPlanes planes)
    {
        var slot = EndSlot(cut, planes);
        return new RectHoleCut
        {
            Type = cut.Type,
            EndCutPosition = slot.EndCutPosition,
            LeftSidePlane = slot.LeftSidePlane,
            RightSidePlane = slot.RightSidePlane,
            InsertionPoint = (slot.WidthCurve.GetEndPoint(0) + slot.WidthCurve.GetEndPoint(1)) / 2,
            DistanceFromStart1 = slot.DistanceFromStart1,
            CutWidth = slot.CutWidth,
            CutLenght = slot.WidthCurve.GetEndPoint(0).DistanceTo(slot.SlotBoundig.SlotBoundigMainInfo.ESP),
            Bevel = slot.Bevel
        };
    }

    /// <summary>
    /// A shaped outline milled from the member's side along the curved face's axis that faces the
    /// frame's normal, then the member's Top, then its far end most: the faces' edges on that side
    /// in a chain, CutDepth through the member.
    /// </summary>
    private static ProfileContourCut Profile(CutInfo cut, BoundingPlanes planes)
    {
        var normal = new[] { cut.MainFace.N, cut.MainFace.N.Negate() }.OrderByDescending(n => Facing(n, planes)).First();
        var position = planes.FindPositionByNormal(normal);
        var plane = planes.GetBoundingPlaneByPosition(position);
        var curves = cut.Faces.SelectMany(f => f.F.GetEdgesAsCurves())
            .Where(c => BoundingPlanes.Lies(c.GetEndPoint(0), plane) && BoundingPlanes.Lies(c.GetEndPoint(1), plane)).ToList();
        // An open outline is chained from a curve with an end no other reaches, turned to start there.
        var ends = curves.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
        var free = curves.FindIndex(c => ends.Count(c.GetEndPoint(0).AreEqual) == 1 || ends.Count(c.GetEndPoint(1).AreEqual) == 1);
        if (free >= 0)
        {
            var first = curves[free];
            curves.RemoveAt(free);
            curves.Insert(0, ends.Count(first.GetEndPoint(0).AreEqual) == 1 ? first : first.CreateReversed());
        }

        return new ProfileContourCut
        {
            Position = position,
            ProfileCurves = curves.GetContiguosCurves(false),
            PositionPlane = plane,
            DistanceFromStart1 = curves.Min(c => Math.Min(c.GetEndPoint(0).DistanceTo(planes.Left, false, 1), c.GetEndPoint(1).DistanceTo(planes.Left, false, 1))),
            CutDepth = cut.Faces.SelectMany(Points).Max(p => p.DistanceTo(plane, false, 1))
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

    /// <summary>
    /// The side a face is sawn from, of the member's long sides it has an edge on (NONE when it
    /// has none): along the member, the one it stands most upright on; else the one it faces most.
    /// </summary>
    private static CutPosition SideOf(FaceInfo face, BoundingPlanes planes, bool along)
    {
        return new[] { CutPosition.Right, CutPosition.Left, CutPosition.Top, CutPosition.Bottom }
            .Select(p => (Position: p, Plane: planes.GetBoundingPlaneByPosition(p)))
            .Where(s => Points(face).Count(p => BoundingPlanes.Lies(p, s.Plane)) > 1)
            .OrderBy(s => along ? Math.Round(Math.Abs(face.N.DotProduct(s.Plane.Normal)), 6) : -face.N.DotProduct(s.Plane.Normal))
            .FirstOrDefault().Position;
    }

    /// <summary>The face's corners on the side, from the member's start.</summary>
    private static List<XYZ> Trace(FaceInfo face, Plane side, BoundingPlanes planes) =>
        Points(face).Where(p => BoundingPlanes.Lies(p, side)).OrderBy(p => p.DistanceTo(planes.Left, false, 1)).ToList();

    /// <summary>The angle between the face and the side, π/2 when it stands square on it.</summary>
    private static double Tilt(FaceInfo face, Plane side) => Math.Acos(Math.Max(-1, Math.Min(1, face.N.DotProduct(side.Normal))));

    /// <summary>How far the direction faces the member's Front, then its Top, then its far end, as one number.</summary>
    internal static double Facing(XYZ normal, BoundingPlanes planes)
    {
        return Math.Round(normal.DotProduct(planes.Front.Normal), 6) * 100
               + Math.Round(normal.DotProduct(planes.Top.Normal), 6) * 10
               + Math.Round(normal.DotProduct(planes.Right.Normal), 6);
    }

    internal static bool IsAlong(XYZ first, XYZ second) => Math.Abs(Math.Abs(first.DotProduct(second)) - 1) < Tolerance;

    internal static IEnumerable<XYZ> Points(FaceInfo face) => face.F.GetEdgesAsCurves().Select(c => c.GetEndPoint(0));
}
