using System.Collections.Generic;
using WelteRex.CollectionExtensions;
using WelteRex.ElementUtils;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The trimming of the sheathing layers, one setting per layer counted from the core (1 is the
/// layer next to it), for each side. A layer beyond the last one set takes the last one.
/// </summary>
public class SheathingTrimmingSettings
{
    public List<SheetingTrimmingConfig> ExteriorLayers { get; set; } = [];

    public List<SheetingTrimmingConfig> InteriorLayers { get; set; } = [];

    public SheetingTrimmingConfig GetConfigurationByLayerIndex(LayerType side, int sheathingIndexFromCore)
    {
        var layers = side == LayerType.Sheathing_Inner || side == LayerType.InteriorSide ? InteriorLayers : ExteriorLayers;
        if (layers.Count == 0)
        {
            layers.Add(new SheetingTrimmingConfig());
        }

        return layers.ForLayerFromCore(sheathingIndexFromCore);
    }
}
