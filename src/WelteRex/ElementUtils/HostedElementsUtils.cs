using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;

namespace WelteRex.ElementUtils;

public static class HostedElementsUtils
{
    /// <summary>
    /// The family instances placed on a face of the element: those whose location line lies
    /// within the tolerance on one of its planar faces, and with checkHostById only those that
    /// name the element as their host.
    /// </summary>
    public static List<Element> GetHostedByFaceFamilyInstanceElementsSimple(this Element element, bool checkHostById, double tolerance)
    {
        var faces = SolidUtilities.GetVisibleNotEmptySolids(element, Transform.Identity).SelectMany(SolidUtilities.GetSolidFaces).OfType<PlanarFace>().ToList();
        return new FilteredElementCollector(element.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
            .Where(fi => fi.Id != element.Id && (!checkHostById || fi.Host?.Id == element.Id))
            .Where(fi => fi.Location is LocationCurve lc && faces.Any(f => f.IsOnFace(lc.Curve, tolerance)))
            .Cast<Element>()
            .ToList();
    }
}
