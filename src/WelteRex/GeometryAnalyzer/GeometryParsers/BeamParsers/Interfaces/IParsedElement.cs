using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

/// <summary>
/// An element of a frame whose geometry has been parsed.
/// </summary>
public interface IParsedElement
{
    Element E { get; }

    Document Doc { get; }

    /// <summary>The planes bounding the element along its frame's axes.</summary>
    BoundingPlanes BP { get; }

    /// <summary>The element's faces lying on its bounding planes' sides.</summary>
    BoundingFaces BF { get; }

    /// <summary>The corners of the element's outline in the frame, on its back face.</summary>
    BoundaryPointsByFrame CornerPoints { get; }

    /// <summary>The element's length as its solids measure it along its location line.</summary>
    double L_by_Solids { get; }

    /// <summary>Its size between its Back and Front planes.</summary>
    double W_by_Solids { get; }

    /// <summary>Its size between its Bottom and Top planes.</summary>
    double H_by_Solids { get; }

    XYZ LoctionLineDirection();

    /// <summary>A point of the element's start end.</summary>
    XYZ Start_P_by_Solids();

    /// <summary>The element's "Mark", else its id.</summary>
    string BeamCNCPartNameOrId();

    /// <summary>Where other members meet the element, to be marked on it.</summary>
    List<MarkingInfo> BeamMarkings();
}
