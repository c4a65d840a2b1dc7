using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

/// <summary>
/// An element of a frame whose geometry has been parsed.
/// </summary>
public interface IParsedElement
{
    Element E { get; }

    /// <summary>The planes bounding the element along its frame's axes.</summary>
    BoundingPlanes BP { get; }
}
