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
/// - each face at an end facing out of it, the square end too: an end cut (MachineOperation);
/// - three faces joined, one beside the axis between two facing along it: a notch across the
///   member (SeatCut), its centre face first and main.
/// Faces of other shapes form no cut.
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
                    through.MainFace = new[] { through.MainFace, face }.OrderByDescending(f => Facing(f, planes)).First();
                }
                else if (lining.Count > 0)
                {
                    var type = loop.All(c => c is Arc) ? CutType.HoleCut : CutType.RectangularOpening;
                    cuts.Add(new CutInfo { Type = type, Faces = new[] { face }.Concat(lining).ToList(), MainFace = face });
                }
            }
        }

        var rest = inner.Where(f => f.F is PlanarFace && !cuts.Any(c => c.Faces.Contains(f))).ToList();
        foreach (var face in outer.Concat(rest).Where(f => IsEndFace(f, planes.Left, axis.Negate()) || IsEndFace(f, planes.Right, axis)).ToList())
        {
            cuts.Add(new CutInfo { Type = CutType.MachineOperation, Faces = { face }, MainFace = face });
            rest.Remove(face);
        }

        foreach (var group in Joined(rest))
        {
            var centre = group.Where(f => Math.Abs(f.N.DotProduct(axis)) < Tolerance).ToList();
            if (group.Count == 3 && centre.Count == 1 && group.Any(f => f.N.DotProduct(axis) > Tolerance) && group.Any(f => f.N.DotProduct(axis) < -Tolerance))
            {
                cuts.Add(new CutInfo { Type = CutType.SeatCut, Faces = centre.Concat(group.Except(centre)).ToList(), MainFace = centre[0] });
            }
        }

        return cuts;
    }

    /// <summary>How far the face faces the member's Front, then its Top, then its far end, as one number.</summary>
    private static double Facing(FaceInfo face, BoundingPlanes planes)
    {
        return Math.Round(face.N.DotProduct(planes.Front.Normal), 6) * 100
               + Math.Round(face.N.DotProduct(planes.Top.Normal), 6) * 10
               + Math.Round(face.N.DotProduct(planes.Right.Normal), 6);
    }

    /// <summary>Whether the face reaches the end plane and faces out of that end.</summary>
    private static bool IsEndFace(FaceInfo face, Plane end, XYZ outwards)
    {
        return face.N.DotProduct(outwards) > Tolerance && Points(face).Any(p => BoundingPlanes.Lies(p, end));
    }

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
