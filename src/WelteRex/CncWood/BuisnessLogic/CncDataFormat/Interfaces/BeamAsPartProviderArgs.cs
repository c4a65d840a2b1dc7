using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;

/// <summary>
/// A framing member with the layer and the frame it is in.
/// </summary>
public class BeamAsPartProviderArgs(IParsedHost frame, IParsedFramingLayer layer, IParsedBeamWithCuts beam)
{
    public IParsedHost Frame { get; } = frame;

    public IParsedFramingLayer Layer { get; } = layer;

    public IParsedBeamWithCuts Beam { get; } = beam;
}
