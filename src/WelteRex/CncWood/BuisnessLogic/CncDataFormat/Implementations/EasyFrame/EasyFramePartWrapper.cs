using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;

/// <summary>
/// Pairs a built EasyFrame part with the provider arguments it came from.
/// </summary>
public class EasyFramePartWrapper
{
    public EasyFrameEzf.EasyFrameEzf.Part P { get; private set; }

    public BeamAsPartProviderArgs PartParsingArgs { get; private set; }

    public EasyFramePartWrapper(EasyFrameEzf.EasyFrameEzf.Part part, BeamAsPartProviderArgs partParsingArgs)
    {
        P = part;
        PartParsingArgs = partParsingArgs;
    }
}
