using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

namespace WelteRex.GeometryAnalyzer.Models;

/// <summary>
/// A cut found on a parsed element: its kind and the element's faces it leaves, MainFace the one
/// it is made from.
/// </summary>
public class CutInfo : ICut
{
    public CutType Type { get; set; }

    public List<FaceInfo> Faces { get; set; } = new();

    public FaceInfo MainFace { get; set; }

    public double DistanceFromStart1 { get; set; }
}
