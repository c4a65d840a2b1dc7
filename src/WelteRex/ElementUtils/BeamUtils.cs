using Autodesk.Revit.DB;

namespace WelteRex.ElementUtils;

/// <summary>
/// The section of a framing member, from its family's "b" (thickness) and "d" (depth) parameters.
/// </summary>
public static class BeamUtils
{
    public static double GetB(this Element beam)
    {
        return beam.GetParameterValueInstaceOrTypeDoubleNotNulable("b");
    }

    public static double GetBeamD(this Element beam)
    {
        return beam.GetParameterValueInstaceOrTypeDoubleNotNulable("d");
    }
}
