using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// How the nailers are marked on the layer below them: the General item marks the vertical
/// nailers, the SeparateLayer item the horizontal ones.
/// </summary>
public class NailersMarkingConfig
{
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<NailersMarkingConfigItem> ConfigItems { get; set; } = new List<NailersMarkingConfigItem>
    {
        new NailersMarkingConfigItem { LayerType = MarkingLayerType.General },
        new NailersMarkingConfigItem { LayerType = MarkingLayerType.SeparateLayer }
    };
}

public class NailersMarkingConfigItem
{
    public MarkingLayerType LayerType { get; set; }

    public bool Perform { get; set; }

    public NailerMarkingSide MarkingSide { get; set; } = NailerMarkingSide.Both;

    /// <summary>The machine's control code of the marking tool.</summary>
    public int ControlCode { get; set; } = 35;

    /// <summary>The marking tool's tilt, in degrees.</summary>
    public double TiltAngle { get; set; }
}

public enum MarkingLayerType
{
    General,
    SeparateLayer
}

public enum NailerMarkingSide
{
    Both,
    Left,
    LeftInverted,
    Right,
    RightInverted
}
