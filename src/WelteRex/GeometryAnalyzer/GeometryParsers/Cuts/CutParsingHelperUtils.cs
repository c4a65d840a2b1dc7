using System.Linq;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.Cuts;

public static class CutParsingHelperUtils
{
    /// <summary>
    /// Takes off the beam the clean cuts that share a face with one of its tenons, since the
    /// tenon already shapes that end. hasTenons tells whether the beam has any; removed whether a
    /// cut was taken off.
    /// </summary>
    public static void RemoveCleanCutsWhitchInterferenceWithTenons(IParsedBeamWithCuts beam, ref bool hasTenons, ref bool removed)
    {
        var tenons = beam.Cuts.OfType<CutInfo>().Where(c => c.Type == CutType.Tenon).ToList();
        hasTenons = tenons.Count > 0;
        var interfering = beam.Cuts.OfType<CutInfo>()
            .Where(c => c.Type == CutType.CleanCut && tenons.Any(t => t.Faces.Any(tf => c.Faces.Any(cf => SharePlane(tf, cf)))))
            .ToList();
        removed = interfering.Count > 0;
        beam.Cuts.RemoveAll(c => c is CutInfo info && interfering.Contains(info));
    }

    private static bool SharePlane(FaceInfo first, FaceInfo second)
    {
        return first.N.AreEqual(second.N) && first.F.GetPlane().Origin.DistanceTo(second.F.GetPlane(), false, 1) < VectorUtils.Tolerance;
    }
}
