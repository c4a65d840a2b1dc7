using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A rectangular (or round) opening through a member from the face at Position, its outline on
/// that face's plane (CutPositionPlane) in OpeningLoopOnPositionPlane; or, as
/// RectangularOpeningOnEnd, a cut-out at the end EndCutPosition (Top: the start, else the far
/// end), InsertionPoint its centre. CutWidth runs between the side planes, CutLenght along the
/// member, CutDepth into it.
/// </summary>
public class RectHoleCut : ICut
{
    public CutType Type { get; set; } = CutType.RectangularOpening;

    public CutPosition Position { get; set; }

    public CutPosition EndCutPosition { get; set; }

    public List<Curve> OpeningLoopOnPositionPlane { get; set; } = new();

    public Plane LeftSidePlane { get; set; }

    public Plane RightSidePlane { get; set; }

    public Plane CutPositionPlane { get; set; }

    public XYZ InsertionPoint { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double CutDepth { get; set; }

    public double CutWidth { get; set; }

    public double CutLenght { get; set; }

    public double Bevel { get; set; }
}
