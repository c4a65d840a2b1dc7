using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

/// <summary>
/// Collects the cuts that a parsed element's faces may form, before the cuts are parsed.
/// </summary>
public interface ICutsPrecollector
{
    List<CutInfo> CollectPossibleCuts(IParsedElement parsedElement, List<FaceInfo> allFacesCur);
}
