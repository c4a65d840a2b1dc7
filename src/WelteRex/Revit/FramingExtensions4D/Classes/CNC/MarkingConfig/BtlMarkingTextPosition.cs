namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// Whether a BTL marking carries its text.
/// </summary>
public enum BtlMarkingTextYesNo
{
    True,
    False
}

/// <summary>
/// Where a BTL marking's text stands across the marked face.
/// </summary>
public enum BtlMarkingVerticalPosition
{
    Top,
    Center,
    Bottom
}

/// <summary>
/// Where a BTL marking's text stands along the marked face.
/// </summary>
public enum BtlMarkingHorizontalPosition
{
    Left,
    Center,
    Right
}
