namespace WelteRex.Revit.FramingExtensions4D.Classes.Selection;

/// <summary>
/// A selected wall together with its frames.
/// </summary>
public class WallAndFrames
{
}
