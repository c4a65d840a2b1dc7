using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.GeometryAnalyzer.Models;

/// <summary>
/// A face of a parsed element with its outward normal.
/// </summary>
public class FaceInfo
{
    public FaceInfo(Face face, XYZ normal)
    {
        F = face;
        N = normal;
    }

    public Face F { get; }

    public XYZ N { get; }

    public IEnumerable<Curve> EdgesAllAsCurves => F.GetEdgesAsCurves();

    /// <summary>The distinct corners of the faces, as the member's cuts left them.</summary>
    public static IEnumerable<XYZ> CollectAllCutFacesPoints(List<FaceInfo> faces)
    {
        return faces.SelectMany(f => f.F.GetEdgesAsCurves()).Select(c => c.GetEndPoint(0)).GetDistinctPoints();
    }
}
