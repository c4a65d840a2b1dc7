using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.Utils;

public static class BoundingPlanesUtils
{
    /// <summary>
    /// The planes bounding the element's solids (or, with useBoundingBox, its bounding box) along
    /// the frame's axes; null when the element has neither.
    /// </summary>
    public static BoundingPlanes CreateBoundingPlanes(Element element, FrameVectors fv, bool useBoundingBox, Transform transform = null)
    {
        var points = useBoundingBox
            ? element.GetBoundingBox()?.GetBoundingBoxAsSolid()?.GetPoints()
            : element.get_Geometry(new Options())?.OfType<Solid>().SelectMany(s => s.GetPoints());
        var list = points?.ToList();
        return list == null || list.Count == 0 ? null : CreateBoundingPlanes(list, fv, transform);
    }

    public static BoundingPlanes CreateBoundingPlanes(List<XYZ> points, FrameVectors fv, Transform transform = null)
    {
        var frame = points
            .Select(p => transform?.OfPoint(p) ?? p)
            .Select(p => new XYZ(p.DotProduct(fv.LeftToRight), p.DotProduct(fv.BottomToTop), p.DotProduct(fv.Normal)))
            .ToList();
        return new BoundingPlanes(fv,
            new XYZ(frame.Min(p => p.X), frame.Min(p => p.Y), frame.Min(p => p.Z)),
            new XYZ(frame.Max(p => p.X), frame.Max(p => p.Y), frame.Max(p => p.Z)));
    }

    /// <summary>
    /// The planes bounding the element's solids along its own axis, the frame's planes given: Left
    /// and Right across the axis at its start and end, Bottom and Top beside it in the frame's
    /// plane, Back and Front across the frame's normal. The axis is the element's location line,
    /// else the frame's axis along which it is longest. Null for an element without solids.
    /// </summary>
    public static BoundingPlanes CreateBoundingPlanesAlongAxis(Element element, BoundingPlanes framePlanes)
    {
        XYZ leftToRight = framePlanes.Right.Normal, bottomToTop = framePlanes.Top.Normal, normal = framePlanes.Front.Normal;
        var axis = ((element.Location as LocationCurve)?.Curve as Line)?.Direction
                   ?? new[] { (leftToRight, framePlanes.Right, framePlanes.Left), (bottomToTop, framePlanes.Top, framePlanes.Bottom), (normal, framePlanes.Front, framePlanes.Back) }
                       .OrderByDescending(a => a.Item2.Origin.DistanceTo(a.Item3, false, 1))
                       .First().Item1;
        var across = normal.CrossProduct(axis);
        if (across.IsZeroLength())
        {
            // An element running along the frame's normal lies with its side across the bottom-to-top.
            across = bottomToTop.CrossProduct(axis);
        }

        return CreateBoundingPlanes(element, new FrameVectors(axis, across), false);
    }
}
