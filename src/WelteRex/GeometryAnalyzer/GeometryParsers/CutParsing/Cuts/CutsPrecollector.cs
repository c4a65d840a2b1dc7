using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;
using static WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutsParser;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;

/// <summary>
/// Collects the cuts a member's faces may form against its bounding planes (its own box: Left its
/// start end, Right its far end). A face lying on a side of the box is the uncut member; the
/// others are cut faces:
/// - the faces lining an inner loop of an outer face: a round hole (HoleCut) when the loop is of
///   arcs, else an opening (RectangularOpening); the outer face comes first, the far one of a
///   through hole last, and the main face is the one of the two that faces the frame's normal
///   most, then the member's Top, then its far end;
/// - a curved face with the faces joined to it: a shaped outline (Profile), the curved face main;
/// - a face reaching both ends: a saw cut along the member, into a side (AlongSideCut) when it
///   runs along the axis, else along its line (LongitudinalSaws, a taper);
/// - two faces joined at an end, both facing out of it: a pointed end (VCut);
/// - a face facing an end without reaching it, joined to two parallel faces reaching it: a slot
///   open to that end (SlotCutoutOnEnd), its walls square or skew; joined to one face reaching it,
///   all square: a cut-out open to the end and a side (RectangularOpeningOnEnd, an end lap); the
///   bottom first and main;
/// - each other face at an end facing out of it, the square end too: an end cut (MachineOperation);
/// - three faces joined, one beside the axis between two facing along it: a notch across the
///   member (SeatCut), its centre face first and main; two faces joined, one facing along the
///   axis and one against it: a V notch (VCut).
/// The two faces of a VCut come the one facing the frame's normal, then the member's Top, then
/// its far end most first. Faces of other shapes form no cut.
/// </summary>
public class CutsPrecollector : ICutsPrecollector
{
    private const double Tolerance = 1e-6;

    public List<CutInfo> CollectPossibleCuts(IParsedElement parsedElement, List<FaceInfo> allFacesCur)
    {
        var cuts = new List<CutInfo>();
        var planes = parsedElement.BP;
        var axis = planes.Right.Normal;
        var sides = new[] { planes.Left, planes.Right, planes.Bottom, planes.Top, planes.Back, planes.Front };
        var outer = allFacesCur.Where(f => f.F is PlanarFace && sides.Any(s => f.N.AreEqual(s.Normal) && Points(f).All(p => BoundingPlanes.Lies(p, s)))).ToList();
        var inner = allFacesCur.Except(outer).ToList();

        foreach (var face in outer)
        {
            foreach (var loop in face.F.GetEdgesAsCurveLoops().Where(l => !l.IsCounterclockwise(face.N)))
            {
                var lining = inner.Where(f => f.F.GetEdgesAsCurves().Any(c => loop.Any(l => c.AreEqual(l, VectorUtils.Tolerance)))).ToList();
                var through = cuts.FirstOrDefault(c => c.Faces.Any(lining.Contains));
                if (through != null)
                {
                    through.Faces.Add(face);
                    through.MainFace = new[] { through.MainFace, face }.OrderByDescending(f => Facing(f.N, planes)).First();
                }
                else if (lining.Count > 0)
                {
                    var type = loop.All(c => c is Arc) ? CutType.HoleCut : CutType.RectangularOpening;
                    cuts.Add(new CutInfo { Type = type, Faces = new[] { face }.Concat(lining).ToList(), MainFace = face });
                }
            }
        }

        var rest = inner.Where(f => !cuts.Any(c => c.Faces.Contains(f))).ToList();
        void Take(CutType type, List<FaceInfo> faces)
        {
            cuts.Add(new CutInfo { Type = type, Faces = faces, MainFace = faces[0] });
            rest.RemoveAll(faces.Contains);
        }

        foreach (var group in Joined(rest).Where(g => g.Any(f => f.F is not PlanarFace)))
        {
            Take(CutType.Profile, group.OrderBy(f => f.F is PlanarFace).ToList());
        }

        var ends = new[] { (Plane: planes.Left, Outwards: axis.Negate()), (Plane: planes.Right, Outwards: axis) };
        foreach (var face in rest.Where(f => ends.All(e => Reaches(f, e.Plane))).ToList())
        {
            Take(Math.Abs(face.N.DotProduct(axis)) < Tolerance ? CutType.AlongSideCut : CutType.LongitudinalSaws, [face]);
        }

        foreach (var group in Joined(rest))
        {
            foreach (var (end, outwards) in ends)
            {
                var walls = group.Where(f => Reaches(f, end)).ToList();
                var bottom = group.Except(walls).ToList();
                if (group.Count == 2 && group.All(f => IsEndFace(f, end, outwards)))
                {
                    Take(CutType.VCut, group.OrderByDescending(f => Facing(f.N, planes)).ToList());
                }
                else if (bottom.Count == 1 && bottom[0].N.DotProduct(outwards) > Tolerance
                         && (walls.Count == 2 && IsAlong(walls[0].N, walls[1].N)
                             || walls.Count == 1 && IsAlong(bottom[0].N, axis) && Math.Abs(walls[0].N.DotProduct(axis)) < Tolerance))
                {
                    Take(walls.Count == 1 ? CutType.RectangularOpeningOnEnd : CutType.SlotCutoutOnEnd, bottom.Concat(walls).ToList());
                }
            }
        }

        foreach (var face in outer.Concat(rest).Where(f => ends.Any(e => IsEndFace(f, e.Plane, e.Outwards))).ToList())
        {
            Take(CutType.MachineOperation, [face]);
        }

        foreach (var group in Joined(rest))
        {
            var centre = group.Where(f => Math.Abs(f.N.DotProduct(axis)) < Tolerance).ToList();
            var both = group.Any(f => f.N.DotProduct(axis) > Tolerance) && group.Any(f => f.N.DotProduct(axis) < -Tolerance);
            if (group.Count == 3 && centre.Count == 1 && both)
            {
                Take(CutType.SeatCut, centre.Concat(group.Except(centre)).ToList());
            }
            else if (group.Count == 2 && both)
            {
                Take(CutType.VCut, group.OrderByDescending(f => Facing(f.N, planes)).ToList());
            }
        }

        return cuts;
    }

    /// <summary>Whether the face reaches the end plane and faces out of that end.</summary>
    private static bool IsEndFace(FaceInfo face, Plane end, XYZ outwards)
    {
        return face.N.DotProduct(outwards) > Tolerance && Reaches(face, end);
    }

    private static bool Reaches(FaceInfo face, Plane plane) => Points(face).Any(p => BoundingPlanes.Lies(p, plane));

    /// <summary>The faces in groups, each face sharing a corner with another of its group.</summary>
    private static List<List<FaceInfo>> Joined(List<FaceInfo> faces)
    {
        var groups = new List<List<FaceInfo>>();
        foreach (var face in faces)
        {
            var touching = groups.Where(g => g.Any(f => Points(f).Any(p => Points(face).Any(p.AreEqual)))).ToList();
            var group = touching.SelectMany(g => g).Append(face).ToList();
            groups.RemoveAll(touching.Contains);
            groups.Add(group);
        }

        return groups;
    }
}
