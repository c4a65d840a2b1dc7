using System.Collections.Generic;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.DataClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    public interface IParsedFramingLayer : IParsedLayer
    {
        List<IParsedBeamWithCuts> ParsedBeams { get; }

        /// <summary>The outline its members make together, with the bays between them; null when it has none.</summary>
        LayerMainContour ProfileContour { get; }
    }

    /// <summary>
    /// A layer of framing members.
    /// </summary>
    public class ParsedFaramingLayer : ParsedLayer, IParsedFramingLayer
    {
        public ParsedFaramingLayer(List<CompoundStructureLayerInfo> layers, List<IParsedBeamWithCuts> parsedBeams)
            : base(layers, false, false)
        {
            ParsedBeams = parsedBeams;
        }

        public List<IParsedBeamWithCuts> ParsedBeams { get; }

        public LayerMainContour ProfileContour { get; set; }
    }

    /// <summary>
    /// A layer of framing members together with parts, such as framing in a sheathed layer.
    /// </summary>
    public class ParsedLayerCombined : ParsedLayer
    {
        public ParsedLayerCombined(List<CompoundStructureLayerInfo> layers, IParsedFramingLayer framings)
            : base(layers, false, false)
        {
            Framings = framings;
        }

        public IParsedFramingLayer Framings { get; }
    }
}
