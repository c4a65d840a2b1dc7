using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;

namespace WelteRex.GeometryAnalyzer.ValueObjects;

/// <summary>
/// The six planes of a box aligned with a frame's axes, their normals pointing out of the box: Left
/// and Right across LeftToRight, Bottom and Top across BottomToTop, Back and Front across the normal.
/// </summary>
public class BoundingPlanes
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

    public Plane Left { get; }
    public Plane Right { get; }
    public Plane Top { get; }
    public Plane Bottom { get; }
    public Plane Front { get; }
    public Plane Back { get; }

    /// <summary>The box's centre line along its length (left to right).</summary>
    public Curve CenterL => Line.CreateBound(ToModel(new XYZ(_box.Min.X, Middle.Y, Middle.Z)), ToModel(new XYZ(_box.Max.X, Middle.Y, Middle.Z)));

    /// <summary>The box's centre line across its width (bottom to top).</summary>
    public Curve CenterW => Line.CreateBound(ToModel(new XYZ(Middle.X, _box.Min.Y, Middle.Z)), ToModel(new XYZ(Middle.X, _box.Max.Y, Middle.Z)));

    private XYZ Middle => (_box.Min + _box.Max) / 2;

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

    private static bool Lies(XYZ point, Plane plane)
    {
        return point.DistanceTo(plane, false, 1) < 1e-6;
    }
}
