using System.Collections.Generic;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.GeometryAnalyzer.FrameElement.T4;

/// <summary>
/// A layered host as the frame parser builds it.
/// </summary>
public class LayeredHostM : IParsedHost
{
    public LayeredHostM(ICncFrame frame, FrameVectors frameVectors, BoundingPlanes bp, List<IParsedLayer> parsedLayers)
    {
        Frame = frame;
        FrameVectors = frameVectors;
        BP = bp;
        ParsedLayers = parsedLayers;
    }

    public ICncFrame Frame { get; }
    public IEnumerable<IParsedLayer> ParsedLayers { get; }
    public FrameVectors FrameVectors { get; }
    public BoundingPlanes BP { get; }

    public bool ExportFlipped => Frame.FrameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportFlipped;

    public int GetRoundingPrecision()
    {
        return Frame.FrameAnalyzerConfig.GetRoundingPrecision();
    }
}
