/*
 * Pairs a built Board with the BeamAsPartProviderArgs it came from; both are set once by the
 * constructor and have private setters.
 */
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.iN4HornetSaw.DTO;

public class In4HornetSawFramePartWrapper
{
    public Board? P { get; private set; }

    public BeamAsPartProviderArgs? PartParsingArgs { get; private set; }

    public In4HornetSawFramePartWrapper(Board part, BeamAsPartProviderArgs partParsingArgs)
    {
        P = part;
        PartParsingArgs = partParsingArgs;
    }
}
