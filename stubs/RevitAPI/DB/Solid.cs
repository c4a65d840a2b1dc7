// Stands in for the Revit API: solids made of planar and cylindrical faces bounded by edge loops.
// Outer loops run counterclockwise about their face's normal, inner loops (holes) clockwise; normals
// point out of the solid. The stand-in builds solids only by extrusion; an arc of the profile
// sweeps a cylindrical face.
using System.Collections;

namespace Autodesk.Revit.DB;

public class Edge : GeometryObject
{
    private readonly Curve _curve;

    internal Edge(Curve curve)
    {
        _curve = curve;
    }

    public Curve AsCurve() => _curve;
}

public class EdgeArray : IEnumerable<Edge>
{
    private readonly List<Edge> _edges;

    internal EdgeArray(IEnumerable<Edge> edges)
    {
        _edges = edges.ToList();
    }

    public IEnumerator<Edge> GetEnumerator() => _edges.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class EdgeArrayArray : IEnumerable<EdgeArray>
{
    private readonly List<EdgeArray> _loops;

    internal EdgeArrayArray(IEnumerable<EdgeArray> loops)
    {
        _loops = loops.ToList();
    }

    public IEnumerator<EdgeArray> GetEnumerator() => _loops.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public abstract class Face : GeometryObject
{
    public EdgeArrayArray EdgeLoops { get; protected set; }

    public IList<CurveLoop> GetEdgesAsCurveLoops() =>
        EdgeLoops.Select(loop => CurveLoop.Create(loop.Select(e => e.AsCurve()).ToList())).ToList();
}

public class PlanarFace : Face
{
    internal PlanarFace(XYZ normal, IList<CurveLoop> loops)
    {
        FaceNormal = normal.Normalize();
        Origin = loops[0].First().GetEndPoint(0);
        EdgeLoops = new EdgeArrayArray(loops.Select(l => new EdgeArray(l.Select(c => new Edge(c)))));
    }

    public XYZ FaceNormal { get; }
    public XYZ Origin { get; }

    /// <summary>
    /// Whether the point, taken as lying in the face's plane, is within its loops (even-odd across
    /// outer loop and holes); a point on an edge counts as within when onEdge is set.
    /// </summary>
    internal bool Covers(XYZ point, bool onEdge)
    {
        var u = (Math.Abs(FaceNormal.X) < 0.9 ? XYZ.BasisX : XYZ.BasisY).CrossProduct(FaceNormal).Normalize();
        var v = FaceNormal.CrossProduct(u);
        var within = false;
        foreach (var curve in EdgeLoops.SelectMany(l => l).Select(e => e.AsCurve()))
        {
            XYZ a = curve.GetEndPoint(0) - point, b = curve.GetEndPoint(1) - point;
            double ax = a.DotProduct(u), ay = a.DotProduct(v), bx = b.DotProduct(u), by = b.DotProduct(v);
            var edge = new XYZ(bx - ax, by - ay, 0);
            var along = edge.GetLength() < 1e-12 ? 0 : Math.Max(0, Math.Min(1, -(ax * edge.X + ay * edge.Y) / edge.DotProduct(edge)));
            if (new XYZ(ax + edge.X * along, ay + edge.Y * along, 0).GetLength() < 1e-6)
            {
                return onEdge;
            }

            if ((ay > 0) != (by > 0) && ax + (bx - ax) * (0 - ay) / (by - ay) > 0)
            {
                within = !within;
            }
        }

        return within;
    }
}

/// <summary>
/// Part of a cylinder's surface about its axis through its origin.
/// </summary>
public class CylindricalFace : Face
{
    private readonly double _radius;

    internal CylindricalFace(XYZ origin, XYZ axis, double radius, IList<CurveLoop> loops)
    {
        Origin = origin;
        Axis = axis.Normalize();
        _radius = radius;
        EdgeLoops = new EdgeArrayArray(loops.Select(l => new EdgeArray(l.Select(c => new Edge(c)))));
    }

    public XYZ Origin { get; }
    public XYZ Axis { get; }

    /// <summary>Two radius vectors, 0 and 1, at right angles to the axis and to each other.</summary>
    public XYZ get_Radius(int index)
    {
        var first = (Math.Abs(Axis.X) < 0.9 ? XYZ.BasisX : XYZ.BasisY).CrossProduct(Axis).Normalize();
        return (index == 0 ? first : Axis.CrossProduct(first)) * _radius;
    }
}

public class FaceArray : IEnumerable<Face>
{
    private readonly List<Face> _faces;

    internal FaceArray(IEnumerable<Face> faces)
    {
        _faces = faces.ToList();
    }

    public IEnumerator<Face> GetEnumerator() => _faces.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public partial class Solid : GeometryObject
{
    internal Solid(IEnumerable<Face> faces)
    {
        Faces = new FaceArray(faces);
    }

    public FaceArray Faces { get; }

    public BoundingBoxXYZ GetBoundingBox()
    {
        var points = Faces.SelectMany(f => f.EdgeLoops).SelectMany(l => l).Select(e => e.AsCurve().GetEndPoint(0)).ToList();
        return new BoundingBoxXYZ
        {
            Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
            Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
        };
    }
}

public class CurveLoop : IEnumerable<Curve>
{
    private readonly List<Curve> _curves;

    private CurveLoop(List<Curve> curves)
    {
        _curves = curves;
    }

    public static CurveLoop Create(IList<Curve> curves) => new CurveLoop(curves.ToList());

    /// <summary>Whether the loop turns counterclockwise seen from the tip of the normal.</summary>
    public bool IsCounterclockwise(XYZ normal) => GetAreaNormal().DotProduct(normal) > 0;

    internal XYZ GetAreaNormal()
    {
        var sum = XYZ.Zero;
        var origin = _curves[0].GetEndPoint(0);
        foreach (var curve in _curves)
        {
            // An arc counts by its chords through its middle point.
            var points = curve is Arc arc
                ? new[] { curve.GetEndPoint(0), arc.MiddlePoint, curve.GetEndPoint(1) }
                : new[] { curve.GetEndPoint(0), curve.GetEndPoint(1) };
            for (var i = 0; i + 1 < points.Length; i++)
            {
                sum += (points[i] - origin).CrossProduct(points[i + 1] - origin);
            }
        }

        return sum / 2;
    }

    internal CurveLoop Reversed()
    {
        var curves = _curves.Select(c => c.CreateReversed()).ToList();
        curves.Reverse();
        return new CurveLoop(curves);
    }

    public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public static class GeometryCreationUtilities
{
    /// <summary>
    /// Extrudes planar loops of lines and arcs (the first the outer boundary, the others holes)
    /// along the direction by the distance.
    /// </summary>
    public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
    {
        var direction = extrusionDir.Normalize();
        var offset = Transform.CreateTranslation(direction * extrusionDist);
        var loops = profileLoops
            .Select((loop, i) => loop.IsCounterclockwise(direction) == (i == 0) ? loop : loop.Reversed())
            .ToList();

        var faces = new List<Face>
        {
            new PlanarFace(direction.Negate(), loops.Select(l => l.Reversed()).ToList()),
            new PlanarFace(direction, loops.Select(l => Transformed(l, offset)).ToList())
        };
        foreach (var curve in loops.SelectMany(l => l))
        {
            XYZ p0 = curve.GetEndPoint(0), p1 = curve.GetEndPoint(1);
            XYZ q0 = offset.OfPoint(p0), q1 = offset.OfPoint(p1);
            var side = new List<CurveLoop>
            {
                CurveLoop.Create(new List<Curve>
                {
                    curve, Line.CreateBound(p1, q1), curve.CreateTransformed(offset).CreateReversed(), Line.CreateBound(q0, p0)
                })
            };
            faces.Add(curve is Arc arc
                ? new CylindricalFace(arc.Center, direction, arc.Radius, side)
                : new PlanarFace((p1 - p0).CrossProduct(direction), side));
        }

        return new Solid(faces);
    }

    private static CurveLoop Transformed(CurveLoop loop, Transform transform) =>
        CurveLoop.Create(loop.Select(c => c.CreateTransformed(transform)).ToList());
}

public class BoundingBoxXYZ
{
    public XYZ Min { get; set; }
    public XYZ Max { get; set; }
    public Transform Transform { get; set; } = Transform.Identity;
}

public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
{
    private readonly List<GeometryObject> _objects;

    internal GeometryElement(IEnumerable<GeometryObject> objects)
    {
        _objects = objects.ToList();
    }

    public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class Options
{
}
