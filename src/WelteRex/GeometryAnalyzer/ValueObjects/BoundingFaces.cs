using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.ValueObjects;

/// <summary>
/// An element's faces sorted by the side of its bounding planes they face.
/// </summary>
public class BoundingFaces
{
    private readonly BoundingPlanes _bp;
    private readonly List<FaceInfo> _faces;

    public BoundingFaces(BoundingPlanes bp, List<FaceInfo> faces)
    {
        _bp = bp;
        _faces = faces;
    }

    public List<FaceInfo> FrontFaces => Facing(_bp.Front.Normal);
    public List<FaceInfo> BackFaces => Facing(_bp.Back.Normal);
    public List<FaceInfo> TopFaces => Facing(_bp.Top.Normal);
    public List<FaceInfo> BottomFaces => Facing(_bp.Bottom.Normal);

    /// <summary>The faces facing the way of the plane at the position; null for a position without one.</summary>
    public List<FaceInfo> GetFacesByPosition(CutPosition position)
    {
        var plane = _bp.GetBoundingPlaneByPosition(position);
        return plane == null ? null : Facing(plane.Normal);
    }

    /// <summary>The plane of a face facing the given way, with the position of that side; null when none does.</summary>
    public Plane FindPlaneByNormal(XYZ normal, ref CutPosition position)
    {
        var face = _faces.FirstOrDefault(f => f.N.AreEqual(normal.Normalize()));
        if (face == null)
        {
            return null;
        }

        position = _bp.FindPositionByNormal(face.N);
        return face.F.GetPlane();
    }

    private List<FaceInfo> Facing(XYZ normal)
    {
        return _faces.Where(f => f.N.AreEqual(normal)).ToList();
    }
}
