using WelteRex.GeometryAnalyzer.Enums;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;

/// <summary>
/// A cut parsed on a member. Lengths are in feet, angles in radians; distances along the member
/// are measured from its start end (its bounding planes' Left).
/// </summary>
public interface ICut
{
    CutType Type { get; }

    double DistanceFromStart1 { get; }
}
