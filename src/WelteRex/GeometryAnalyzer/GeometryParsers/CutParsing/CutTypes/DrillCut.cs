using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A round hole drilled from the face at Position: InsertionPoint is its centre on that face
/// (CutPositionPlane), Depth how deep it goes. CrossMeas1 is the centre's distance from
/// crossMeasPlane1 across the member, CrossMeas2 from the opposite side; CutData holds the
/// precollected faces, its MainFace the face the hole opens on.
/// </summary>
public class DrillCut : ICut
{
    public CutType Type { get; set; } = CutType.HoleCut;

    public CutPosition Position { get; set; }

    public CutInfo CutData { get; set; } = new();

    public Plane CutPositionPlane { get; set; }

    public Plane crossMeasPlane1 { get; set; }

    public XYZ InsertionPoint { get; set; }

    public double Diameter { get; set; }

    public double Radius { get; set; }

    public double Depth { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double CrossMeas1 { get; set; }

    public double CrossMeas2 { get; set; }
}
