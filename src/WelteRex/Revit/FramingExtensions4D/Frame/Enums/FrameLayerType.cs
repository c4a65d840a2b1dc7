namespace WelteRex.Revit.FramingExtensions4D.Frame.Enums;

/// <summary>
/// What the export configuration makes of a layer of a frame: a sub-layer (the default), a
/// blocking row at the top or bottom, a sub-sill or a control layer.
/// </summary>
public enum FrameLayerType
{
    SubLayer,
    BlockingTop,
    BlockingBottom,
    SubSill,
    Control
}
