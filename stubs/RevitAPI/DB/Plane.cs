// Stands in for the Revit API: a plane by origin and normal.
namespace Autodesk.Revit.DB;

public class Plane : GeometryObject
{
    private Plane(XYZ normal, XYZ origin)
    {
        Normal = normal.Normalize();
        Origin = origin;
    }

    public XYZ Normal { get; }
    public XYZ Origin { get; }

    public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
}
