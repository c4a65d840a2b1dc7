using Autodesk.Revit.DB;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;

/// <summary>
/// Pairs an EasyFrame part with the family instance it was built from.
/// </summary>
public class EasyFramePartElementWrapper
{
    private EasyFramePartElementWrapper(EasyFrameEzf.EasyFrameEzf.Part part, Element element)
    {
        P = part;
        E = element;
    }

    public EasyFrameEzf.EasyFrameEzf.Part P { get; }

    public Element E { get; }

    public static EasyFramePartElementWrapper Create(EasyFrameEzf.EasyFrameEzf.Part part, FamilyInstance element)
    {
        return new EasyFramePartElementWrapper(part, element);
    }
}
