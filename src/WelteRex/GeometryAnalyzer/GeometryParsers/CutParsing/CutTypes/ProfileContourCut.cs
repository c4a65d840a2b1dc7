using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A contour milled along the face at Position to CutDepth, ProfileCurves on PositionPlane.
/// </summary>
public class ProfileContourCut : ICut
{
    public CutType Type { get; set; } = CutType.Profile;

    public CutPosition Position { get; set; }

    public List<Curve> ProfileCurves { get; set; } = new();

    public Plane PositionPlane { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double CutDepth { get; set; }
}
