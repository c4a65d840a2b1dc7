using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>
/// Analyses parts as seen along a normal, in a frame's axes: each part's front face, its loops,
/// and which side of the part each edge bounds.
/// </summary>
public class PartsAnalysisInfoBuilder
{
    private const double BorderTolerance = 1e-4;

    private readonly FrameVectors _frameVectors;
    private XYZ _analysisNormal;

    private PartsAnalysisInfoBuilder(FrameVectors frameVectors)
    {
        _frameVectors = frameVectors;
        _analysisNormal = frameVectors.Normal;
    }

    public static PartsAnalysisInfoBuilder Create(FrameVectors frameVectors)
    {
        return new PartsAnalysisInfoBuilder(frameVectors);
    }

    public PartsAnalysisInfoBuilder SetAnalysisNormal(XYZ normal)
    {
        _analysisNormal = normal.Normalize();
        return this;
    }

    /// <summary>The front-most of the solids' planar faces that face along the normal; null when none does.</summary>
    public static PlanarFace FrontFace(List<Solid> solids, XYZ normal)
    {
        return solids.SelectMany(SolidUtilities.GetSolidFaces).OfType<PlanarFace>()
            .Where(f => VectorUtils.IsVectorsEqual(f.FaceNormal, normal))
            .OrderByDescending(f => f.Origin.DotProduct(normal))
            .FirstOrDefault();
    }

    /// <summary>
    /// One info per part that has a planar face facing along the normal (the front-most one).
    /// With classifyEdgesByParts, edges on the outer border of all the parts' front faces together
    /// (where no other part meets them) are panel edges and the others free; otherwise every edge
    /// is free.
    /// </summary>
    public List<PartAnalysisInfo> Build(IEnumerable<Element> parts, bool classifyEdgesByParts)
    {
        var fronts = new List<(Element Part, PlanarFace Face, double Thickness)>();
        foreach (var part in parts)
        {
            var solids = SolidUtilities.GetVisibleNotEmptySolids(part, Transform.Identity);
            var face = FrontFace(solids, _analysisNormal);
            if (face == null)
            {
                continue;
            }

            var depths = solids.SelectMany(s => s.GetPoints()).Select(p => p.DotProduct(_analysisNormal)).ToList();
            fronts.Add((part, face, depths.Max() - depths.Min()));
        }

        var border = classifyEdgesByParts
            ? LayerContourBuilder.BorderLoops(fronts.Select(f => f.Face.GetEdgesAsCurveLoops().First(l => l.IsCounterclockwise(_analysisNormal)).ToList()).ToList(), _frameVectors, null).FirstOrDefault()
            : null;

        return fronts.Select(f =>
        {
            var models = f.Face.GetEdgesAsCurveLoops()
                .Select(loop => CreateModel(loop, !loop.IsCounterclockwise(_analysisNormal), border))
                .ToList();
            var outer = models.First(m => !m.IsHole);
            return new PartAnalysisInfo(f.Part, f.Face, f.Thickness, outer, models.Where(m => m != outer).ToList());
        }).ToList();
    }

    private PartProfileModel CreateModel(CurveLoop loop, bool isHole, List<Curve> border)
    {
        var edges = new List<PartEdgeInfo>();
        foreach (var curve in loop)
        {
            // The part lies left of each edge seen along the normal, so this points out of it.
            var outwards = curve.Direction().CrossProduct(_analysisNormal);
            double across = outwards.DotProduct(_frameVectors.LeftToRight), up = outwards.DotProduct(_frameVectors.BottomToTop);
            var position = Math.Abs(across) > Math.Abs(up)
                ? (across > 0 ? EdgePosition.Right : EdgePosition.Left)
                : (up > 0 ? EdgePosition.Top : EdgePosition.Bottom);
            var edge = new PartEdgeInfo(curve, position);
            if (border != null)
            {
                var onBorder = !isHole && border.Any(b => curve.IsOnCurve(b, BorderTolerance));
                edge.EdgeType = onBorder ? PartEdgeType.PanelEdge : PartEdgeType.Free;
                edge.EdgePositionByProfile = onBorder ? PartEdgePosition.External : PartEdgePosition.Internal;
            }

            edges.Add(edge);
        }

        return new PartProfileModel(loop, _analysisNormal, isHole, edges);
    }
}
