namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// What a marking or ordering setting applies to: whole frames or their members.
/// </summary>
public enum MarkingUiCategory
{
    Frame,
    Member
}
