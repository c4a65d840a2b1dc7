using System.Collections.Generic;
using System.Linq;
using WelteRex.CollectionExtensions;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The zones kept free of nails and tools around the sheathing cuts: an offset per position
/// and per layer counted from the core.
/// </summary>
public class SheathingBlockedAreaConfig
{
    public List<SheathingBlockedAreaConfigItem> ConfigItems { get; set; } = [];

    /// <summary>A closed cutout gets one zone around it rather than a strip per side.</summary>
    public bool MergeCloseLoopBlockedAreas { get; set; }

    /// <summary>A position not configured yet gets an item without zones, kept from then on.</summary>
    public SheathingBlockedAreaConfigItem GetConfigItem(SheetingTrimmingPosition position)
    {
        var item = ConfigItems.FirstOrDefault(i => i.Position == position);
        if (item == null)
        {
            item = new SheathingBlockedAreaConfigItem { Position = position };
            ConfigItems.Add(item);
        }

        return item;
    }
}

public class SheathingBlockedAreaConfigItem
{
    public SheetingTrimmingPosition Position { get; set; }

    /// <summary>Feet, the first for the layer next to the core; a layer beyond the last takes the last.</summary>
    public List<double> Offsets { get; set; } = [];

    public double GetBlockedAreaOffset(int sheathingIndexFromCore)
    {
        return Offsets.ForLayerFromCore(sheathingIndexFromCore);
    }
}
