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

    /// <summary>A turn by the angle about the axis through the origin, counterclockwise seen from its tip.</summary>
    public static Transform CreateRotation(XYZ axis, double angle)
    {
        var k = axis.Normalize();
        XYZ Turned(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
        return new Transform { BasisX = Turned(XYZ.BasisX), BasisY = Turned(XYZ.BasisY), BasisZ = Turned(XYZ.BasisZ) };
    }

    public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;

    public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
}
