using Autodesk.Revit.DB;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>The side of a part (or of a hole in it) an edge bounds, as seen in the frame.</summary>
public enum EdgePosition
{
    Top,
    Bottom,
    Left,
    Right
}

public enum PartEdgeType
{
    /// <summary>An edge on the border of all the parts analysed together: the panel's edge.</summary>
    PanelEdge,
    /// <summary>An edge inside the panel: where a part meets another, or around a hole.</summary>
    Free,
    /// <summary>A centre line of a part, not one of its edges.</summary>
    CenterLine
}

public enum PartEdgePosition
{
    Undefined,
    /// <summary>On the border of the parts analysed together.</summary>
    External,
    /// <summary>Inside the border of the parts analysed together.</summary>
    Internal,
    /// <summary>A centre line along the part's length.</summary>
    Tension,
    /// <summary>A centre line across the part's width.</summary>
    Compression
}

/// <summary>
/// An edge of a part's front face, or a line on it, with what the analysis found about it.
/// </summary>
public class PartEdgeInfo
{
    public PartEdgeInfo(Curve edgeCurve, EdgePosition position)
    {
        EdgeCurve = edgeCurve;
        Position = position;
    }

    public Curve EdgeCurve { get; }

    public EdgePosition Position { get; }

    public PartEdgeType EdgeType { get; set; } = PartEdgeType.Free;

    public PartEdgePosition EdgePositionByProfile { get; set; }
}
