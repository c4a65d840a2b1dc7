// Stands in for the Revit API: curves; the stand-in has bounded lines and bounded arcs.
namespace Autodesk.Revit.DB;

public abstract class Curve : GeometryObject
{
    protected XYZ[] EndPoints { get; set; }

    public XYZ GetEndPoint(int index) => EndPoints[index];

    public abstract double Length { get; }

    public double ApproximateLength => Length;

    public abstract Curve CreateTransformed(Transform transform);

    public abstract Curve CreateReversed();

    /// <summary>
    /// The curve moved sideways by the distance, towards the tangent × the reference vector (to
    /// the right of its way, seen from the tip of the vector).
    /// </summary>
    public abstract Curve CreateOffset(double offsetDist, XYZ referenceVector);

    public Curve Clone() => CreateTransformed(Transform.Identity);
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

    public override Curve CreateReversed() => CreateBound(EndPoints[1], EndPoints[0]);

    public override Curve CreateOffset(double offsetDist, XYZ referenceVector) =>
        CreateTransformed(Transform.CreateTranslation(Direction.CrossProduct(referenceVector).Normalize() * offsetDist));
}

/// <summary>
/// A bounded circular arc, less than a full circle, from its first end point to its second about
/// its normal (counterclockwise seen from the tip of the normal).
/// </summary>
public class Arc : Curve
{
    private readonly XYZ _pointOnArc;

    private Arc(XYZ end0, XYZ end1, XYZ pointOnArc, XYZ center, XYZ normal)
    {
        EndPoints = [end0, end1];
        _pointOnArc = pointOnArc;
        Center = center;
        Normal = normal;
        Radius = center.DistanceTo(end0);
        XDirection = (end0 - center).Normalize();
        YDirection = normal.CrossProduct(XDirection);
    }

    public XYZ Center { get; }
    public double Radius { get; }
    public XYZ Normal { get; }
    private XYZ XDirection { get; }
    private XYZ YDirection { get; }

    /// <summary>The angle the arc sweeps, 0 to 2 pi.</summary>
    private double SweepAngle
    {
        get
        {
            var end = EndPoints[1] - Center;
            var angle = Math.Atan2(end.DotProduct(YDirection), end.DotProduct(XDirection));
            return angle <= 0 ? angle + 2 * Math.PI : angle;
        }
    }

    public override double Length => Radius * SweepAngle;

    /// <summary>The arc through three points: its two ends and one between them.</summary>
    public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
    {
        XYZ a = end0 - pointOnArc, b = end1 - pointOnArc;
        var axb = a.CrossProduct(b);
        if (axb.GetLength() < 1e-9)
        {
            throw new ArgumentException("The points lie on a line.");
        }

        // The circumcentre of the three points.
        var center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * axb.DotProduct(axb));
        var normal = (pointOnArc - end0).CrossProduct(end1 - pointOnArc).Normalize();
        return new Arc(end0, end1, pointOnArc, center, normal);
    }

    public override Curve CreateTransformed(Transform transform) =>
        Create(transform.OfPoint(EndPoints[0]), transform.OfPoint(EndPoints[1]), transform.OfPoint(_pointOnArc));

    public override Curve CreateReversed() => Create(EndPoints[1], EndPoints[0], _pointOnArc);

    public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
    {
        XYZ Moved(XYZ p) => p + Normal.CrossProduct(p - Center).CrossProduct(referenceVector).Normalize() * offsetDist;
        return Create(Moved(EndPoints[0]), Moved(EndPoints[1]), Moved(_pointOnArc));
    }

    /// <summary>The point halfway along the arc.</summary>
    internal XYZ MiddlePoint
    {
        get
        {
            var half = SweepAngle / 2;
            return Center + (XDirection * Math.Cos(half) + YDirection * Math.Sin(half)) * Radius;
        }
    }
}
