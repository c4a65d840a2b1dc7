namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>How a notch is machined: milled along a PAF path, or by the stud cut command (FRY/FRZ).</summary>
public enum SeatCutOperationType
{
    PAF,
    StudCut
}

/// <summary>How a round hole is machined: drilled (BO), or milled along a PAF path.</summary>
public enum DrillingOperationType
{
    Drill,
    PAF
}
