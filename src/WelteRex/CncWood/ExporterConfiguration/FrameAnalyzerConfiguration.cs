using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

namespace WelteRex.CncWood.ExporterConfiguration;

/// <summary>
/// What a frame is analysed and exported with: the export configuration and its marking rules.
/// </summary>
public class FrameAnalyzerConfiguration
{
    public FrameAnalyzerConfiguration(ExportConfiguration exportConfig)
    {
        ExportConfig = exportConfig;
    }

    public ExportConfiguration ExportConfig { get; }

    public MarkingConfigVM MarkingConfig => ExportConfig.MarkingConfig;

    public AdvancedConfig AdvancedConfig => ExportConfig.AdvancedConfig;

    public ElementFilterByParameter SidingMarkingOnNailerNailersFilter => MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig.NailersFilter;

    public ElementFilterByParameter SidingMarkingOnNailerSidingsFilter => MarkingConfig.SidingMarkingRules.SidingMarkingOnNailerConfig.SidingsFilter;

    public int GetRoundingPrecision()
    {
        return ExportConfig.FrameElementsConfig.RoundingPrecision;
    }

    /// <summary>
    /// The configuration a sheathing layer is exported with: its frame's, as nothing sets one for
    /// a layer alone.
    /// </summary>
    public FrameAnalyzerConfiguration GetConfigForLayer(ParsedLayerPaneling layer)
    {
        return this;
    }
}
