using System.Collections.Generic;
using System.Linq;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

public static class CncNailingCalculator
{
    /// <summary>
    /// The part's nailing lines, from the bottom up and then from left to right by their lower
    /// left end; lines along the part's edges take the edge spacing, the others (centre lines,
    /// lines placed on the part) the field spacing.
    /// </summary>
    public static IEnumerable<NailingCurve> GetNailingCurvesSorted(PartNailingInfo partNailingInfo, FrameVectors fv)
    {
        var curves = partNailingInfo?.NailingSources?
            .SelectMany(s => (s.NailingCurves ?? new()).Select(c => new NailingCurve(c, s,
                s.EdgeInfo == null || s.EdgeInfo.EdgeType == PartEdgeType.CenterLine ? NailingLineOffsetType.FieldNailingSpacing : NailingLineOffsetType.EdgeNailingSpacing)))
            .ToList() ?? new List<NailingCurve>();
        return curves
            .OrderBy(c => Math.Round(Math.Min(c.C.GetEndPoint(0).DotProduct(fv.BottomToTop), c.C.GetEndPoint(1).DotProduct(fv.BottomToTop)), 6))
            .ThenBy(c => Math.Min(c.C.GetEndPoint(0).DotProduct(fv.LeftToRight), c.C.GetEndPoint(1).DotProduct(fv.LeftToRight)))
            .ToList();
    }
}
