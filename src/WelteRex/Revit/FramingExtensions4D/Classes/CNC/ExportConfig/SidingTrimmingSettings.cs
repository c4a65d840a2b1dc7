using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// How each cut of a siding layer is made; a cut without an item is not made. Every cut has an
/// item to begin with.
/// </summary>
public class SidingTrimmingSettings
{
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<SidingTrimmingConfigItem> ConfigItems { get; set; } =
        System.Enum.GetValues(typeof(SidingTrimmingType)).Cast<SidingTrimmingType>().Select(t => new SidingTrimmingConfigItem { Type = t }).ToList();

    public SidingTrimmingConfigItem GetConfig(SidingTrimmingType type)
    {
        return ConfigItems.FirstOrDefault(i => i.Type == type);
    }
}

/// <summary>
/// One siding cut. Lengths in feet, the tilt in radians.
/// </summary>
public class SidingTrimmingConfigItem
{
    public SidingTrimmingType Type { get; set; }

    public bool Perform { get; set; } = true;

    public int ControlCode { get; set; }

    /// <summary>Lengthens (or, negative, shortens) an open cut at its start.</summary>
    public double CutStartOffset { get; set; }

    public double CutEndOffset { get; set; }

    public double TiltAngle { get; set; }

    public TrimmingOperationType CommandCode { get; set; }

    public SidingTrimmingCutDirection CutDirection { get; set; }
}

/// <summary>
/// The zones kept free around the siding cuts: an offset per cut.
/// </summary>
public class SidingBlockedAreaConfig
{
    public bool Perform { get; set; }

    /// <summary>An opening cut all round gets one zone around it rather than a strip per side.</summary>
    public bool MergeCloseLoopBlockedAreas { get; set; }

    public List<SidingBlockedAreaConfigItem> ConfigItems { get; set; } = [];

    /// <summary>A cut not configured yet gets an item without a zone, kept from then on.</summary>
    public SidingBlockedAreaConfigItem GetConfig(SidingTrimmingType type)
    {
        var item = ConfigItems.FirstOrDefault(i => i.Type == type);
        if (item == null)
        {
            item = new SidingBlockedAreaConfigItem { Type = type };
            ConfigItems.Add(item);
        }

        return item;
    }
}

public class SidingBlockedAreaConfigItem
{
    public SidingTrimmingType Type { get; set; }

    /// <summary>Feet.</summary>
    public double BlockedAreaOffset { get; set; }
}
