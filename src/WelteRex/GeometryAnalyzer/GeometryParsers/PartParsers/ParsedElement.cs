using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;

/// <summary>
/// An element parsed from its solids' faces and points: its own bounding planes, and its corners
/// in the frame whose planes are given (none without them).
/// </summary>
public class ParsedElement : IParsedElement
{
    public ParsedElement(Element e, BoundingPlanes bp, List<FaceInfo> faces, List<XYZ> points, FrameVectors fv, BoundingPlanes frameBP)
    {
        E = e;
        BP = bp;
        BF = new BoundingFaces(bp, faces);
        CornerPoints = BoundingPlanesUtils.CreateCornerPoints(points, fv, frameBP);
        L_by_Solids = Extent(points, bp.Left.Normal);
        W_by_Solids = Extent(points, bp.Back.Normal);
        H_by_Solids = Extent(points, bp.Bottom.Normal);
    }

    public Element E { get; }
    public Document Doc => E.Document;
    public BoundingPlanes BP { get; }
    public BoundingFaces BF { get; }
    public BoundaryPointsByFrame CornerPoints { get; }
    public double L_by_Solids { get; }
    public double W_by_Solids { get; }
    public double H_by_Solids { get; }

    /// <summary>Filled by whoever knows the members meeting this one.</summary>
    public List<MarkingInfo> Markings { get; } = new List<MarkingInfo>();

    public XYZ LoctionLineDirection()
    {
        return BP.Left.Normal.Negate();
    }

    public XYZ Start_P_by_Solids()
    {
        return BP.Left.Origin;
    }

    public string BeamCNCPartNameOrId()
    {
        var mark = E.LookupParameter("Mark")?.AsString();
        return string.IsNullOrEmpty(mark) ? E.Id.ToString() : mark;
    }

    public List<MarkingInfo> BeamMarkings()
    {
        return Markings;
    }

    /// <summary>
    /// The element's solids, their points and their planar faces; null for an element whose
    /// solids have no points.
    /// </summary>
    public static (List<Solid> Solids, List<XYZ> Points, List<FaceInfo> Faces)? ReadSolids(Element e)
    {
        var solids = e.get_Geometry(new Options())?.OfType<Solid>().ToList();
        var points = solids?.SelectMany(s => s.GetPoints()).ToList();
        if (points == null || points.Count == 0)
        {
            return null;
        }

        return (solids, points, solids.SelectMany(s => s.GetFaces()).OfType<PlanarFace>().Select(f => new FaceInfo(f, f.GetNormal())).ToList());
    }

    /// <summary>How far the points reach along the direction.</summary>
    internal static double Extent(IEnumerable<XYZ> points, XYZ direction)
    {
        var along = points.Select(p => p.DotProduct(direction)).ToList();
        return along.Max() - along.Min();
    }
}
