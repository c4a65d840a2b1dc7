using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

public interface IParsedBeamWithCuts
{
    IParsedBeam ParsedBeam { get; }

    List<CutInfo> Cuts { get; }
}
