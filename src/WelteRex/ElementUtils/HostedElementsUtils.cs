using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;

namespace WelteRex.ElementUtils;

public static class HostedElementsUtils
{
    /// <summary>
    /// The family instances placed on a face of the element: those whose location line lies
    /// within the tolerance in the plane of one of its planar faces and touches the face (an end
    /// or its middle on it), and with checkHostById only those that name the element as their host.
    /// </summary>
    public static List<Element> GetHostedByFaceFamilyInstanceElementsSimple(this Element element, bool checkHostById, double tolerance)
    {
        var faces = SolidUtilities.GetVisibleNotEmptySolids(element, Transform.Identity).SelectMany(SolidUtilities.GetSolidFaces).OfType<PlanarFace>().ToList();
        return new FilteredElementCollector(element.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
            .Where(fi => fi.Id != element.Id && (!checkHostById || fi.Host?.Id == element.Id))
            .Where(fi => fi.Location is LocationCurve lc && faces.Any(f => Touches(f, lc.Curve, tolerance)))
            .Cast<Element>()
            .ToList();
    }

    private static bool Touches(PlanarFace face, Curve curve, double tolerance)
    {
        var points = new[] { curve.GetEndPoint(0), (curve.GetEndPoint(0) + curve.GetEndPoint(1)) / 2, curve.GetEndPoint(1) };
        return points.All(p => p.DistanceTo(face.GetPlane(), false, 1) <= tolerance)
               && points.Any(p => PolygonUtils.IsInside(face.GetEdgesAsCurveLoops(), face.FaceNormal, p, tolerance));
    }
}
