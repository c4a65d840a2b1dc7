using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Utils;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.DataClasses;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    public interface IParsedFramingLayer : IParsedLayer
    {
        List<IParsedBeamWithCuts> ParsedBeams { get; }

        /// <summary>The plane of the layer's exterior face.</summary>
        Plane PI { get; }

        /// <summary>The member's kind as the frame configuration takes it: its structural role.</summary>
        CNCElementType GetBeamComponentTypesByFrameConfig(Element member);

        /// <summary>The core's framing is the main frame, any other framing layer secondary framing.</summary>
        ConfigurationType GetFramesConfigType();

        int GetLayerIndexByTypeFromCore();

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

        public Plane PI => FirstLayer().PI;

        public CNCElementType GetBeamComponentTypesByFrameConfig(Element member)
        {
            return HelperUtils.DefineCncElementType(member);
        }

        public ConfigurationType GetFramesConfigType()
        {
            return GetLayerFunction() == MaterialFunctionAssignment.Structure ? ConfigurationType.MAINFRAME : ConfigurationType.SECONDARYFRAMING;
        }

        public int GetLayerIndexByTypeFromCore()
        {
            return FirstLayer().IndexFromCore;
        }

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
