// Stands in for the Revit API: bounded curves and lines.
namespace Autodesk.Revit.DB;

public abstract class Curve : GeometryObject
{
    protected XYZ[] EndPoints { get; set; }

    public bool IsBound => EndPoints != null;

    public XYZ GetEndPoint(int index) => EndPoints[index];

    public abstract double Length { get; }

    public abstract Curve CreateTransformed(Transform transform);
}

public class Line : Curve
{
    private Line(XYZ origin, XYZ direction, XYZ[] endPoints)
    {
        Origin = origin;
        Direction = direction;
        EndPoints = endPoints;
    }

    public XYZ Origin { get; }

    /// <summary>Unit vector from the first end point to the second.</summary>
    public XYZ Direction { get; }

    public override double Length => IsBound ? EndPoints[0].DistanceTo(EndPoints[1]) : double.PositiveInfinity;

    public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
    {
        if (endpoint1.IsAlmostEqualTo(endpoint2))
        {
            throw new ArgumentException("Curve length is too small.");
        }

        return new Line(endpoint1, (endpoint2 - endpoint1).Normalize(), [endpoint1, endpoint2]);
    }

    public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, direction.Normalize(), null);

    public override Curve CreateTransformed(Transform transform) => IsBound
        ? CreateBound(transform.OfPoint(EndPoints[0]), transform.OfPoint(EndPoints[1]))
        : CreateUnbound(transform.OfPoint(Origin), transform.OfVector(Direction));
}
