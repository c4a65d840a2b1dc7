using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A V-shaped cut of two saw faces (CutFaces), each with its reference side, angles, distance
/// from the start and cross measure; the centre distances give each face's depth.
/// </summary>
public class VCutOperation : ICut
{
    public CutType Type { get; set; } = CutType.VCut;

    public List<FaceInfo> CutFaces { get; set; } = new();

    public CutPosition ReferenceSide1 { get; set; }

    public CutPosition ReferenceSide2 { get; set; }

    public double Angle1 { get; set; }

    public double Angle2 { get; set; }

    public double Bevel1 { get; set; }

    public double Bevel2 { get; set; }

    public double DistanceFromStart1 { get; set; }

    public double DistanceFromStart2 { get; set; }

    public double CrossMeas1 { get; set; }

    public double CrossMeas2 { get; set; }

    public double CutCenterDistanceFromLeftSide { get; set; }

    public double CutCenterDistanceFromRightSide { get; set; }
}
