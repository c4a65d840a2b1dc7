// Stands in for the Revit API: an affine transform (origin and three basis vectors).
namespace Autodesk.Revit.DB;

public class Transform
{
    public XYZ Origin { get; set; } = XYZ.Zero;
    public XYZ BasisX { get; set; } = XYZ.BasisX;
    public XYZ BasisY { get; set; } = XYZ.BasisY;
    public XYZ BasisZ { get; set; } = XYZ.BasisZ;

    public static Transform Identity => new Transform();

    public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };

    public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;

    public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
}
