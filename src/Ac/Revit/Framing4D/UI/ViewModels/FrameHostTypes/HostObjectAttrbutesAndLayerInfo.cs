namespace Ac.Revit.Framing4D.UI.ViewModels.FrameHostTypes;

/// <summary>
/// A frame host type with what is set for its layers.
/// </summary>
public class HostObjectAttrbutesAndLayerInfo
{
}
