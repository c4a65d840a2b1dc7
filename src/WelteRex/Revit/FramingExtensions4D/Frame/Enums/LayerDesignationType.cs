namespace WelteRex.Revit.FramingExtensions4D.Frame.Enums;

/// <summary>
/// What a layer of a WUP element holds when it is more than framing or panels: nailers or sidings
/// running one way, or the marks of the nailers.
/// </summary>
public enum LayerDesignationType
{
    None,
    VerticalNailer,
    HorizontalNailer,
    VerticalSiding,
    HorizontalSiding,
    NailersMarking
}
