namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The cuts of a siding layer: along its four outer sides and along the four sides of its
/// openings.
/// </summary>
public enum SidingTrimmingType
{
    SidingTrimmingTop,
    SidingTrimmingBottom,
    SidingTrimmingLeft,
    SidingTrimmingRight,
    OpeningTrimmingTop,
    OpeningTrimmingBottom,
    OpeningTrimmingLeft,
    OpeningTrimmingRight
}

/// <summary>
/// The order a side cut's points are run in along the frame's height: as the contour gives them,
/// upwards or downwards.
/// </summary>
public enum SidingTrimmingCutDirection
{
    AsContour,
    Ascending,
    Descending
}
