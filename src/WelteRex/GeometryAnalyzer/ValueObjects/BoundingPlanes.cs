using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.ValueObjects;

/// <summary>
/// The six planes of a box aligned with a frame's axes, their normals pointing out of the box: Left
/// and Right across LeftToRight, Bottom and Top across BottomToTop, Back and Front across the normal.
/// A member's box takes its own axes (see BeamParser): Left is its start end, Right its far end.
/// A cut's position names the plane it lies on: END1 Left, END2 Right, Top Top, Bottom Bottom,
/// Right Front and Left Back.
/// </summary>
public class BoundingPlanes : BoundingPlanesBase
{
    private readonly BoundingBoxXYZ _box;

    /// <summary>
    /// The box from min to max, both given as (along LeftToRight, along BottomToTop, along Normal).
    /// </summary>
    public BoundingPlanes(FrameVectors fv, XYZ min, XYZ max)
    {
        _box = new BoundingBoxXYZ
        {
            Min = min,
            Max = max,
            Transform = new Transform { BasisX = fv.LeftToRight, BasisY = fv.BottomToTop, BasisZ = fv.Normal }
        };
        Left = Plane.CreateByNormalAndOrigin(fv.LeftToRight.Negate(), ToModel(min));
        Right = Plane.CreateByNormalAndOrigin(fv.LeftToRight, ToModel(max));
        Bottom = Plane.CreateByNormalAndOrigin(fv.BottomToTop.Negate(), ToModel(min));
        Top = Plane.CreateByNormalAndOrigin(fv.BottomToTop, ToModel(max));
        Back = Plane.CreateByNormalAndOrigin(fv.Normal.Negate(), ToModel(min));
        Front = Plane.CreateByNormalAndOrigin(fv.Normal, ToModel(max));
    }


    /// <summary>The side laid against the machine's fence.</summary>
    public Plane FenceSide => Bottom;

    public Plane FenceSideOp => Top;

    /// <summary>The face laid on the machine's table.</summary>
    public Plane TableSide => Back;

    public XYZ BLP { get; set; }
    public XYZ TLP { get; set; }
    public XYZ TRP { get; set; }
    public XYZ BRP { get; set; }

    private IEnumerable<(Plane Plane, CutPosition Position)> Positioned()
    {
        yield return (Top, CutPosition.Top);
        yield return (Bottom, CutPosition.Bottom);
        yield return (Front, CutPosition.Right);
        yield return (Back, CutPosition.Left);
        yield return (Left, CutPosition.END1);
        yield return (Right, CutPosition.END2);
    }

    /// <summary>The plane facing the given way, with its position; null (position kept) when none does.</summary>
    public Plane FindPlaneByNormal(XYZ normal, ref CutPosition position)
    {
        foreach (var (plane, planePosition) in Positioned())
        {
            if (plane.Normal.AreEqual(normal.Normalize()))
            {
                position = planePosition;
                return plane;
            }
        }

        return null;
    }

    /// <summary>The plane facing the given way or, with anySide, the opposite way.</summary>
    public Plane FindPlaneByNormal(XYZ normal, bool anySide)
    {
        var position = CutPosition.NONE;
        return FindPlaneByNormal(normal, ref position) ?? (anySide ? FindPlaneByNormal(normal.Negate(), ref position) : null);
    }

    public Plane FindPlaneByNormal(XYZ normal)
    {
        return FindPlaneByNormal(normal, false);
    }

    public CutPosition FindPositionByNormal(XYZ normal)
    {
        var position = CutPosition.NONE;
        FindPlaneByNormal(normal, ref position);
        return position;
    }

    public Plane GetBoundingPlaneByPosition(CutPosition position)
    {
        return Positioned().Where(p => p.Position == position).Select(p => p.Plane).FirstOrDefault();
    }

    public Plane FindPlaneBySmallestAngleToDir(XYZ direction)
    {
        return Positioned().Select(p => p.Plane).OrderBy(p => p.Normal.AngleTo(direction)).First();
    }

    /// <summary>
    /// The two sides along the member next to the face at the position, the lower first: Bottom
    /// and Top for Front and Back, Back and Front for Bottom and Top; both null for the ends.
    /// </summary>
    public void GetCrossMessPlanes(CutPosition position, ref Plane first, ref Plane second)
    {
        switch (position)
        {
            case CutPosition.Left:
            case CutPosition.Right:
                first = Bottom;
                second = Top;
                break;
            case CutPosition.Top:
            case CutPosition.Bottom:
                first = Back;
                second = Front;
                break;
            default:
                first = null;
                second = null;
                break;
        }
    }

    /// <summary>
    /// Where the box's Left and Right planes meet its Bottom and Top ones on the plane: bottom
    /// left, top left, top right, bottom right.
    /// </summary>
    public List<XYZ> GetCornerPointsOfPlanesIntersectingPlane(Plane plane)
    {
        return new List<XYZ>
        {
            Corner(Left, Bottom, plane),
            Corner(Left, Top, plane),
            Corner(Right, Top, plane),
            Corner(Right, Bottom, plane)
        };
    }

    private static XYZ Corner(Plane first, Plane second, Plane third)
    {
        XYZ n1 = first.Normal, n2 = second.Normal, n3 = third.Normal;
        double d1 = n1.DotProduct(first.Origin), d2 = n2.DotProduct(second.Origin), d3 = n3.DotProduct(third.Origin);
        return (n2.CrossProduct(n3) * d1 + n3.CrossProduct(n1) * d2 + n1.CrossProduct(n2) * d3) / n1.DotProduct(n2.CrossProduct(n3));
    }

    /// <summary>The box's centre line along its length (left to right).</summary>
    public Curve CenterL => Line.CreateBound(ToModel(new XYZ(_box.Min.X, Middle.Y, Middle.Z)), ToModel(new XYZ(_box.Max.X, Middle.Y, Middle.Z)));

    /// <summary>The box's centre line across its width (bottom to top).</summary>
    public Curve CenterW => Line.CreateBound(ToModel(new XYZ(Middle.X, _box.Min.Y, Middle.Z)), ToModel(new XYZ(Middle.X, _box.Max.Y, Middle.Z)));

    private XYZ Middle => (_box.Min + _box.Max) / 2;

    /// <summary>The middle of the box.</summary>
    public XYZ Centre => ToModel(Middle);

    /// <summary>
    /// The longest of the curves lying on the bottom plane, else on the left, top or right one:
    /// a curve of the outer contour to start tracing it from. Null when none lies on these planes.
    /// </summary>
    public Curve FindOuterCurveByPriority(List<Curve> curves)
    {
        foreach (var plane in new[] { Bottom, Left, Top, Right })
        {
            var onPlane = curves.Where(c => Lies(c.GetEndPoint(0), plane) && Lies(c.GetEndPoint(1), plane)).ToList();
            if (onPlane.Count > 0)
            {
                return onPlane.OrderByDescending(c => c.Length).First();
            }
        }

        return null;
    }

    public Solid GetSolid()
    {
        return _box.GetBoundingBoxAsSolid();
    }

    private XYZ ToModel(XYZ frame)
    {
        return _box.Transform.OfPoint(frame);
    }

    /// <summary>The box spans some width and height; a box round a point or a line does not.</summary>
    public bool NotEmpty =>
        (Right.Origin - Left.Origin).DotProduct(Right.Normal) > VectorUtils.Tolerance && (Top.Origin - Bottom.Origin).DotProduct(Top.Normal) > VectorUtils.Tolerance;

    /// <summary>
    /// The parts of the lines inside the box (within 1e-6); an arc stays whole when its ends and
    /// middle lie inside, else it is left out, as is a line wholly outside.
    /// </summary>
    public List<Curve> TrimCurves(List<Curve> curves)
    {
        var planes = new[] { Left, Right, Bottom, Top, Back, Front };
        bool Inside(XYZ p) => planes.All(pl => (p - pl.Origin).DotProduct(pl.Normal) <= VectorUtils.Tolerance);
        var result = new List<Curve>();
        foreach (var curve in curves)
        {
            XYZ start = curve.GetEndPoint(0), way = curve.GetEndPoint(1) - start;
            if (curve is not Line)
            {
                if (Inside(start) && Inside(curve.GetEndPoint(1)) && Inside(curve.MiddlePoint()))
                {
                    result.Add(curve);
                }

                continue;
            }

            double from = 0, to = 1;
            foreach (var plane in planes)
            {
                double at = (start - plane.Origin).DotProduct(plane.Normal), along = way.DotProduct(plane.Normal);
                if (System.Math.Abs(along) < 1e-12)
                {
                    to = at > VectorUtils.Tolerance ? -1 : to;
                }
                else if (along > 0)
                {
                    to = System.Math.Min(to, -at / along);
                }
                else
                {
                    from = System.Math.Max(from, -at / along);
                }
            }

            if ((to - from) * way.GetLength() > VectorUtils.Tolerance)
            {
                result.Add(Line.CreateBound(start + way * from, start + way * to));
            }
        }

        return result;
    }

    /// <summary>Whether the curve lies on the left, right, bottom or top plane.</summary>
    public bool LiesOnAnySidePlane(Curve curve)
    {
        return new[] { Left, Right, Bottom, Top }.Any(p => Lies(curve.GetEndPoint(0), p) && Lies(curve.GetEndPoint(1), p));
    }

    internal static bool Lies(XYZ point, Plane plane)
    {
        return point.DistanceTo(plane, false, 1) < VectorUtils.Tolerance;
    }
}

public abstract class BoundingPlanesBase
{
    public Plane Left { get; set; }
    public Plane Right { get; set; }
    public Plane Top { get; set; }
    public Plane Bottom { get; set; }
    public Plane Front { get; protected set; }
    public Plane Back { get; protected set; }
}
