// Stands in for the Revit API: a plane by origin and normal.
namespace Autodesk.Revit.DB;

public class Plane : GeometryObject
{
    private Plane(XYZ normal, XYZ origin)
    {
        Normal = normal.Normalize();
        Origin = origin;
        var helper = Math.Abs(Normal.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
        XVec = helper.CrossProduct(Normal).Normalize();
        YVec = Normal.CrossProduct(XVec);
    }

    public XYZ Normal { get; }
    public XYZ Origin { get; }
    public XYZ XVec { get; }
    public XYZ YVec { get; }

    public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
}
