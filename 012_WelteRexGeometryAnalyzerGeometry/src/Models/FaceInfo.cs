using Autodesk.Revit.DB;

namespace WelteRex.GeometryAnalyzer.Models;

/// <summary>
/// A face of a parsed element with its outward normal.
/// </summary>
public class FaceInfo
{
    public FaceInfo(Face face, XYZ normal)
    {
        F = face;
        N = normal;
    }

    public Face F { get; }

    public XYZ N { get; }
}
