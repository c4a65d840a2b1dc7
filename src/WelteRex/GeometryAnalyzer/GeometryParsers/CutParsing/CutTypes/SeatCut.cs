using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A notch across a member: CenterFace is its bottom, the side planes bound it along the member,
/// CutPositionPlane is the member's face it is cut from. CutWidth runs across the member,
/// CutLenght along it, CutDepth into it; the four curves are the centre face's edges.
/// </summary>
public class SeatCut : ICut
{
    public CutType Type { get; set; } = CutType.SeatCut;

    public CutPosition Position { get; set; }

    public FaceInfo CenterFace { get; set; }

    public Plane LeftSidePlane { get; set; }

    public Plane RightSidePlane { get; set; }

    public Plane CutPositionPlane { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double CutWidth { get; set; }

    public double CutDepth { get; set; }

    public double CutLenght { get; set; }

    public double Angle { get; set; }

    public Curve LeftSideCenterFaceCurve { get; set; }

    public Curve TopSideCenterFaceCurve { get; set; }

    public Curve RightSideCenterFaceCurve { get; set; }

    public Curve BottomSideCenterFaceCurve { get; set; }
}
