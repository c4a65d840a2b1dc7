using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;

/// <summary>
/// Parses a framing member's solids: its faces, bounding planes and length, with the cuts the
/// precollector finds on it.
/// </summary>
public class BeamParser
{
    private readonly ICutsPrecollector _cutsPrecollector;

    public BeamParser(ICutsPrecollector cutsPrecollector)
    {
        _cutsPrecollector = cutsPrecollector;
    }

    /// <summary>
    /// Null for an element without solids. With the frame's planes, the member's corners get their
    /// coordinates in the frame.
    /// </summary>
    public IParsedBeamWithCuts Parse(Element element, FrameVectors fv, BoundingPlanes frameBP = null)
    {
        if (ParsedElement.ReadSolids(element) is not { } geometry)
        {
            return null;
        }

        var (solids, points, faces) = geometry;
        var axis = ((element.Location as LocationCurve)?.Curve as Line)?.Direction ?? LongestAxis(points, fv);
        // Its start is the end its component is placed by, whichever way its line was drawn: the
        // end at the frame's left, else its bottom (for an angled member, the one nearer both).
        var placing = axis.DotProduct(fv.LeftToRight + fv.BottomToTop);
        if (placing < -1e-9 || placing <= 1e-9 && axis.DotProduct(fv.BottomToTop) < 0)
        {
            axis = axis.Negate();
        }

        // The member's own box: Left at its start end, Right at its far end, Bottom and Top its
        // sides in the frame's plane, Back and Front its faces across it.
        var across = fv.Normal.CrossProduct(axis);
        var bp = BoundingPlanesUtils.CreateBoundingPlanes(points, across.GetLength() < 1e-9 ? fv : new FrameVectors(axis, across));

        var beam = new ParsedBeam(element, bp, faces, points, fv, frameBP);
        // Round holes are lined by cylindrical faces, given with their axis.
        var allFaces = faces.Concat(solids.SelectMany(s => s.GetFaces()).OfType<CylindricalFace>().Select(f => new FaceInfo(f, f.Axis))).ToList();
        // A list of its own, as a precollector may hand every element the same one.
        var collected = _cutsPrecollector.CollectPossibleCuts(beam, allFaces) ?? new List<CutInfo>();
        return new ParsedBeamWithCuts(beam, collected.SelectMany(c => CutsParser.Parse(c, bp, fv)).ToList());
    }

    private static XYZ LongestAxis(List<XYZ> points, FrameVectors fv)
    {
        return new[] { fv.LeftToRight, fv.BottomToTop, fv.Normal }
            .OrderByDescending(a => ParsedElement.Extent(points, a))
            .First();
    }

    private class ParsedBeam(Element e, BoundingPlanes bp, List<FaceInfo> faces, List<XYZ> points, FrameVectors fv, BoundingPlanes frameBP)
        : ParsedElement(e, bp, faces, points, fv, frameBP), IParsedBeam
    {
        public List<FaceInfo> Faces { get; } = faces;
    }

    private class ParsedBeamWithCuts(IParsedBeam parsedBeam, List<ICut> cuts) : IParsedBeamWithCuts
    {
        public IParsedBeam ParsedBeam { get; } = parsedBeam;
        public List<ICut> Cuts { get; set; } = cuts;
    }
}
