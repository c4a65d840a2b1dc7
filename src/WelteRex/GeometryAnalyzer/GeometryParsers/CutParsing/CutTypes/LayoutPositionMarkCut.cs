using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// The position of another member marked on the face at Position by its two edge lines.
/// </summary>
public class LayoutPositionMarkCut : ICut
{
    public CutType Type { get; set; } = CutType.LayoutPositionMarkCut;

    public CutPosition Position { get; set; }

    public Curve LeftLine { get; set; }

    public Curve RightLine { get; set; }

    public double DistanceFromStart1 { get; set; }
}
