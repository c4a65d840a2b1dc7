namespace WelteRex.ElementUtils.StorageClasses;

/// <summary>
/// What a framing member is to the CNC export.
/// </summary>
public enum CNCElementType
{
    NotDefined,
    Stud,
    Plate,
    Brace,
    Other
}
