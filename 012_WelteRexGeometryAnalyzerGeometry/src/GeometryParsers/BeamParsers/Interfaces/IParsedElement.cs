namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

/// <summary>
/// An element of a frame whose geometry has been parsed.
/// </summary>
public interface IParsedElement
{
}
