namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The way a sheathing contour is cut: as collected (clockwise) or reversed.
/// </summary>
public enum TrimmingDirection
{
    Clockwise,
    Anticlockwise
}
