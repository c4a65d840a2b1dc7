namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The start reference a WUP cut begins with: a protected cut (PSG) or a counter cut (PAF).
/// </summary>
public enum TrimmingOperationType
{
    ProtectedCuttingArea,
    CounterCuttingArea
}
