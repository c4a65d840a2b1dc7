namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>How the positions of other members are marked on a member.</summary>
public class ElementPositionMarking
{
    /// <summary>The machine's control code of the marking tool.</summary>
    public int MarkingControlCode { get; set; } = 12;
}
