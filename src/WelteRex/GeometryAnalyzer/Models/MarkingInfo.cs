using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace WelteRex.GeometryAnalyzer.Models;

/// <summary>
/// Where another member (Beam) meets a member, on its face at Position: the lines across the
/// member that bound the meeting (PerpedicularCurvesToLc; across the full width in
/// PerpedicularCurvesToLcFullWidth), and the meeting's centre lines across and along the member.
/// </summary>
public class MarkingInfo
{
    public IParsedElement Beam { get; set; }

    public MarkingInfoType MarkType { get; set; }

    public CutPosition Position { get; set; }

    public Curve CenterCurvePerpedicularToLc { get; set; }

    public Curve CenterParallelCurve { get; set; }

    public List<Curve> PerpedicularCurvesToLc { get; set; } = new List<Curve>();

    public List<Curve> PerpedicularCurvesToLcFullWidth { get; set; } = new List<Curve>();
}

/// <summary>How the other member meets: with its start end or its far end.</summary>
public enum MarkingInfoType
{
    BEAM_END1_CONNECTION,
    BEAM_END2_CONNECTION
}
