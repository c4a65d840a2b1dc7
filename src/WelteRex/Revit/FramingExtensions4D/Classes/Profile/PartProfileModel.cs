using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Profile;

/// <summary>
/// One loop of a part's front face, the outer one or a hole, with its edges.
/// </summary>
public class PartProfileModel
{
    private readonly List<PartEdgeInfo> _edges;

    public PartProfileModel(CurveLoop loop, XYZ normal, bool isHole, List<PartEdgeInfo> edges)
    {
        Loop = loop;
        Normal = normal;
        IsHole = isHole;
        _edges = edges;
    }

    public CurveLoop Loop { get; }

    public XYZ Normal { get; }

    public bool IsHole { get; }

    public IEnumerable<PartEdgeInfo> GetAllEdges()
    {
        return _edges;
    }

    public PartSideInfo GetParticularPartSideInfo(EdgePosition position)
    {
        return new PartSideInfo(_edges.Where(e => e.Position == position).ToList());
    }

    /// <summary>
    /// Whether the point, seen along the normal, lies on the part's side of this loop: inside the
    /// outer loop, outside a hole.
    /// </summary>
    public bool IsOnPartSide(XYZ point)
    {
        return PolygonUtils.IsInside(new[] { Loop }, Normal, point, 0) != IsHole;
    }
}

/// <summary>The edges of one side of a part.</summary>
public class PartSideInfo
{
    public PartSideInfo(List<PartEdgeInfo> edges)
    {
        Edges = edges;
    }

    public List<PartEdgeInfo> Edges { get; }
}
