using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis
{
    public class NailingLinesProviderArgs
    {
        public IParsedHost Host { get; set; }

        /// <summary>The layer to nail, one of the host's parsed layers.</summary>
        public IParsedLayer Layer { get; set; }

        /// <summary>The nailing setup of the layer's side of the frame.</summary>
        public CncNailingConfiguration Config { get; set; }

        /// <summary>The setup as it applies to the layer.</summary>
        public CurrentCncNailingConfiguration CurrentLayerConfig { get; set; }
    }
}
