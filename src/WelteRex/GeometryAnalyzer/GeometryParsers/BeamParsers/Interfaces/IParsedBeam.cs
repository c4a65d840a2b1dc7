using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

/// <summary>
/// A framing member whose geometry has been parsed.
/// </summary>
public interface IParsedBeam : IParsedElement
{
    List<FaceInfo> Faces { get; }
}
