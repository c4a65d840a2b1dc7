namespace WelteRex.ElementUtils;

/// <summary>
/// Which side of the core a sheathing or siding layer lies on. Outer is the exterior sheathing,
/// the same value as Sheathing_Outer.
/// </summary>
public enum LayerType
{
    Sheathing,
    Sheathing_Outer,
    Outer = Sheathing_Outer,
    Sheathing_Inner,
    ExteriorSide,
    InteriorSide
}
