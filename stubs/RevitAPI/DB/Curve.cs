// Stands in for the Revit API: curves; the stand-in has bounded lines only.
namespace Autodesk.Revit.DB;

public abstract class Curve : GeometryObject
{
    protected XYZ[] EndPoints { get; set; }

    public XYZ GetEndPoint(int index) => EndPoints[index];

    public abstract double Length { get; }

    public double ApproximateLength => Length;

    public abstract Curve CreateTransformed(Transform transform);
}

public class Line : Curve
{
    private Line(XYZ direction, XYZ[] endPoints)
    {
        Direction = direction;
        EndPoints = endPoints;
    }

    /// <summary>Unit vector from the first end point to the second.</summary>
    public XYZ Direction { get; }

    public override double Length => EndPoints[0].DistanceTo(EndPoints[1]);

    public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
    {
        if (endpoint1.IsAlmostEqualTo(endpoint2))
        {
            throw new ArgumentException("Curve length is too small.");
        }

        return new Line((endpoint2 - endpoint1).Normalize(), [endpoint1, endpoint2]);
    }

    public override Curve CreateTransformed(Transform transform) =>
        CreateBound(transform.OfPoint(EndPoints[0]), transform.OfPoint(EndPoints[1]));
}
