// Stands in for the Revit API: the pieces of a line inside or outside a solid, and the union of
// solids. A plain approximation, not a kernel: the line is cut where it crosses the planes and
// edges of the solid's planar faces (round faces are not looked at), and each piece is kept by
// whether its middle lies in the solid (a point on a face counts as inside) by counting the faces
// a ray from it crosses. The union of
// two solids holds the faces of both, which is right for solids that do not overlap. A solid is
// moved face by face.
namespace Autodesk.Revit.DB;

public enum SolidCurveIntersectionMode
{
    CurveSegmentsInside,
    CurveSegmentsOutside
}

public class SolidCurveIntersectionOptions
{
    public SolidCurveIntersectionMode ResultType { get; set; } = SolidCurveIntersectionMode.CurveSegmentsInside;
}

public class SolidCurveIntersection
{
    private readonly List<Curve> _segments;

    internal SolidCurveIntersection(List<Curve> segments)
    {
        _segments = segments;
    }

    public int SegmentCount => _segments.Count;

    public Curve GetCurveSegment(int index) => _segments[index];
}

public enum BooleanOperationsType
{
    Union
}

public static class BooleanOperationsUtils
{
    public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType) =>
        new Solid(solid0.Faces.Concat(solid1.Faces));
}

public partial class Solid
{
    private const double OnFaceTolerance = 1e-6;

    public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
    {
        XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
        var direction = end - start;
        var length = direction.GetLength();
        var cuts = new List<double> { 0, 1 };
        foreach (var face in Faces.OfType<PlanarFace>())
        {
            var across = direction.DotProduct(face.FaceNormal);
            if (Math.Abs(across) > 1e-12)
            {
                cuts.Add((face.Origin - start).DotProduct(face.FaceNormal) / across);
            }

            foreach (var edge in face.EdgeLoops.SelectMany(l => l))
            {
                var t = Crossing(start, direction, edge.AsCurve().GetEndPoint(0), edge.AsCurve().GetEndPoint(1));
                if (t != null)
                {
                    cuts.Add(t.Value);
                }
            }
        }

        var inside = options.ResultType == SolidCurveIntersectionMode.CurveSegmentsInside;
        var ts = cuts.Where(t => t >= 0 && t <= 1).OrderBy(t => t).ToList();
        var segments = new List<Curve>();
        double? from = null, to = null;
        for (var i = 0; i + 1 < ts.Count; i++)
        {
            if ((ts[i + 1] - ts[i]) * length < OnFaceTolerance)
            {
                continue;
            }

            if (Contains(start + direction * ((ts[i] + ts[i + 1]) / 2)) == inside)
            {
                from ??= ts[i];
                to = ts[i + 1];
            }
            else if (from != null)
            {
                segments.Add(Line.CreateBound(start + direction * from.Value, start + direction * to.Value));
                from = null;
            }
        }

        if (from != null)
        {
            segments.Add(Line.CreateBound(start + direction * from.Value, start + direction * to.Value));
        }

        return new SolidCurveIntersection(segments);
    }

    /// <summary>Whether the point lies in the solid or on one of its faces.</summary>
    internal bool Contains(XYZ point)
    {
        var faces = Faces.OfType<PlanarFace>().ToList();
        if (faces.Any(f => Math.Abs((point - f.Origin).DotProduct(f.FaceNormal)) < OnFaceTolerance && f.Covers(point, true)))
        {
            return true;
        }

        var ray = new XYZ(0.5773, 0.5781, 0.5765);
        var crossings = 0;
        foreach (var face in faces)
        {
            var across = ray.DotProduct(face.FaceNormal);
            if (Math.Abs(across) < 1e-12)
            {
                continue;
            }

            var t = (face.Origin - point).DotProduct(face.FaceNormal) / across;
            if (t > 0 && face.Covers(point + ray * t, false))
            {
                crossings++;
            }
        }

        return crossings % 2 == 1;
    }

    /// <summary>Where, as a fraction of the direction, the line meets the segment; null if it does not.</summary>
    private static double? Crossing(XYZ start, XYZ direction, XYZ a, XYZ b)
    {
        var edge = b - a;
        var normal = direction.CrossProduct(edge);
        var denominator = normal.DotProduct(normal);
        if (denominator < 1e-18)
        {
            return null;
        }

        var w = a - start;
        var t = w.CrossProduct(edge).DotProduct(normal) / denominator;
        var s = w.CrossProduct(direction).DotProduct(normal) / denominator;
        var gap = (start + direction * t).DistanceTo(a + edge * s);
        return s >= 0 && s <= 1 && gap < OnFaceTolerance ? t : null;
    }
}

public static class SolidUtils
{
    public static Solid CreateTransformed(Solid solid, Transform transform) =>
        new Solid(solid.Faces.Select(f =>
        {
            var loops = f.GetEdgesAsCurveLoops().Select(l => CurveLoop.Create(l.Select(c => c.CreateTransformed(transform)).ToList())).ToList();
            return f is CylindricalFace c
                ? (Face) new CylindricalFace(transform.OfPoint(c.Origin), transform.OfVector(c.Axis), c.get_Radius(0).GetLength(), loops)
                : new PlanarFace(transform.OfVector(((PlanarFace) f).FaceNormal), loops);
        }));
}
