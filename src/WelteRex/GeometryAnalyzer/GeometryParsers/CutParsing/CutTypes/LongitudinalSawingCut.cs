using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A saw cut along the member on the face at Position: SawLine on CutPositionPlane, Depth deep,
/// tilted by Angle; its points are measured from the two reference planes.
/// </summary>
public class LongitudinalSawingCut : ICut
{
    public CutType Type { get; set; } = CutType.LongitudinalSaws;

    public CutPosition Position { get; set; }

    public Curve SawLine { get; set; }

    public Plane ReferenceSide_X { get; set; }

    public Plane ReferenceSide_Y { get; set; }

    public Plane CutPositionPlane { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double Depth { get; set; }

    public double Angle { get; set; }
}
