using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

public interface IParsedBeamWithCuts
{
    IParsedBeam ParsedBeam { get; }

    List<ICut> Cuts { get; set; }
}
