using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.NailingLines;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.Utils;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine;

/// <summary>
/// Nails the sheathing of a frame on the machines that nail it: each sheathing layer's nailing
/// lines, from the provider its side's nailing setup picks, become NR lines of the layer.
/// </summary>
public class SheathingNailingCreator
{
    private readonly DocumentContainer _docH;
    private readonly ComponentOperationsAnalyzer _analyzer;

    public SheathingNailingCreator(DocumentContainer docH, ComponentOperationsAnalyzer analyzer)
    {
        _docH = docH;
        _analyzer = analyzer;
    }

    public void AddNailingLines(Wup wup, IParsedHost frame)
    {
        if (!Core.SawType.PerformNailingForSheathingsByConfiguration())
        {
            return;
        }

        ExportConfiguration exportConfig = frame.Frame.FrameAnalyzerConfig.ExportConfig;
        foreach (HostLayer layer in wup.FrameLayers.Where(l => l.ParsedLayer is ParsedLayerPaneling))
        {
            CncNailingConfiguration setup = layer.IsExteriorFromCore ? exportConfig.ExteriorSheathingNailing : exportConfig.InteriorSheathingNailing;
            if (setup?.PerformNailing != true)
            {
                continue;
            }

            INailingLinesProvider provider = setup.LinesSource == NailingLinesSource.ByNailingLineFamilies
                ? new NailingByNailLinesFamily(_docH)
                : new NailingBySheatsContourProvider(_docH);
            NailingLinesProviderResult result = provider.Provide(new NailingLinesProviderArgs
            {
                Host = frame,
                Layer = layer.ParsedLayer,
                Config = setup,
                CurrentLayerConfig = new CurrentCncNailingConfiguration(setup, layer.ParsedLayer.FirstLayer().SheathinIndexFromCore)
            });
            foreach (NailingCurve curve in result?.NailCurves ?? [])
            {
                layer.Operations.AddRange(NailLine(result.AppliedCncNailingConfiguration, setup, curve, frame, layer.ParsedLayer.GetThickness()));
            }
        }
    }

    /// <summary>
    /// A line of a nailing-line family takes its own spacing and tool, nails from its start, and
    /// an end nail only when it asks for one.
    /// </summary>
    private List<ComponentOperation> NailLine(CurrentCncNailingConfiguration applied, CncNailingConfiguration setup, NailingCurve curve, IParsedHost frame, double thickness)
    {
        int rounding = frame.GetRoundingPrecision();
        if (!curve.IsNailingLineByNailingLineFamily)
        {
            return _analyzer.AddNailLineForSheating(_docH.Doc, applied, setup.LayoutType, setup.Rounding, curve, frame.BP, thickness, rounding);
        }

        var own = new CncNailingConfiguration
        {
            ConfigItems =
            [
                new CncNailingConfigItem { NailingOffsetType = curve.NailingSpacingType, Values = { curve.Spacing } },
                new CncNailingConfigItem { NailingOffsetType = NailingLineOffsetType.NailNumber, Values = { curve.ToolIndex } }
            ]
        };
        List<ComponentOperation> operations = _analyzer.AddNailLineForSheating(_docH.Doc, new CurrentCncNailingConfiguration(own, 1), SheatNailingLayoutType.Fixed, RoundingType.None, curve, frame.BP, thickness, rounding);
        return curve.AddNailOnEnd ? operations : operations.Take(1).ToList();
    }
}
