namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// How a round hole is made: cut along its contour, drilled (D) with the first tool, or milled
/// round (UMR) with the last.
/// </summary>
public enum RoundOvelappingHolesOperationType
{
    Contour,
    KeepFirstTool,
    KeepLastTool
}
