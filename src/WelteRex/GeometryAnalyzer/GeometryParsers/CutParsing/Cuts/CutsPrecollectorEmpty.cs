/*
 * Implements ICutsPrecollector by ignoring both arguments and returning the Cuts list, which is
 * empty unless assigned.
 */
using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;

public class CutsPrecollectorEmpty : ICutsPrecollector
{
    public List<CutInfo> CollectPossibleCuts(IParsedElement parsedElement, List<FaceInfo> allFacesCur)
    {
        // Returns the stored instance itself, so callers' changes persist in Cuts.
        return Cuts;
    }

    public List<CutInfo> Cuts { get; set; } = new();
}
