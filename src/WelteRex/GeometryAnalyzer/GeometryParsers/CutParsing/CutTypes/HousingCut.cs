using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A pocket milled into the face at Position to CutDepth; HousingContour is its outline, the
/// reference planes (when set) those its points are measured from.
/// </summary>
public class HousingCut : ICut
{
    public CutType Type { get; set; } = CutType.Housing;

    public CutPosition Position { get; set; }

    public Plane ReferenceSide_X { get; set; }

    public Plane ReferenceSide_Y { get; set; }

    public Plane CutPositionPlane { get; set; }

    public List<Curve> HousingContour { get; set; } = new();

    public double DistanceFromStart1 { get; set; }

    public double CutDepth { get; set; }

    public List<Curve> GetHousingContourOnCutPositionPlane()
    {
        return CutPositionPlane.Project(HousingContour);
    }
}
