using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.Models;

/// <summary>
/// A cut found on a parsed element: its kind and the element's faces it leaves.
/// </summary>
public class CutInfo
{
    public CutType Type { get; set; }

    public List<FaceInfo> Faces { get; set; } = new();
}
