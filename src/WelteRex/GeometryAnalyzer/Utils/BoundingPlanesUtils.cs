using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Utils;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Models;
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

    /// <summary>The box along the frame's axes around all the boxes' corners.</summary>
    public static BoundingPlanes CreateBoundingPlanes(List<BoundingPlanes> boxes, FrameVectors fv)
    {
        return CreateBoundingPlanes(boxes.SelectMany(b => b.GetCornerPointsOfPlanesIntersectingPlane(b.Back).Concat(b.GetCornerPointsOfPlanesIntersectingPlane(b.Front))).ToList(), fv);
    }

    /// <summary>
    /// The corners of the points' box along the frame's axes, on its back face, with their
    /// coordinates in the frame whose planes are given (left null without them).
    /// </summary>
    public static BoundaryPointsByFrame CreateCornerPoints(List<XYZ> points, FrameVectors fv, BoundingPlanes frameBP)
    {
        var box = CreateBoundingPlanes(points, fv);
        return CornerPointsInFrame(box.GetCornerPointsOfPlanesIntersectingPlane(box.Back), frameBP);
    }

    /// <summary>
    /// The four corners given (bottom left, top left, top right, bottom right) and the middles of
    /// the bottom and the top, with their coordinates in the frame whose planes are given (left
    /// null without them).
    /// </summary>
    public static BoundaryPointsByFrame CornerPointsInFrame(List<XYZ> corners, BoundingPlanes frameBP)
    {
        var result = new BoundaryPointsByFrame { BLP = corners[0], TLP = corners[1], TRP = corners[2], BRP = corners[3] };
        result.BCP = (result.BLP + result.BRP) / 2;
        result.TCP = (result.TLP + result.TRP) / 2;
        if (frameBP != null)
        {
            result.BottomLeft = result.BLP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
            result.TopLeft = result.TLP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
            result.TopRight = result.TRP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
            result.BottomRight = result.BRP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
            result.BottomCenter = result.BCP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
            result.TopCenter = result.TCP.RecalculatePointByPlanes(frameBP.Left, frameBP.Bottom, frameBP.Back);
        }

        return result;
    }
}
