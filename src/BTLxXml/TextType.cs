using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace BTLxXml;

/// <summary>
/// The text of a BTL marking: whether it is shown, where it stands on the face, and whether it is
/// turned to run over the marking.
/// </summary>
public class TextType
{
    public BtlMarkingTextYesNo TextYesNo { get; set; }

    public BtlMarkingVerticalPosition VerticalPosition { get; set; }

    public BtlMarkingHorizontalPosition HorizontalPosition { get; set; }

    public bool RotatedAsOverllaping { get; set; }
}
