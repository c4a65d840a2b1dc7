using System.Collections.Generic;
using Newtonsoft.Json;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

namespace WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

/// <summary>
/// The advanced settings of the WUP machines' export: how the main frame's pads and plates are
/// exported and nailed, what the secondary framing layers' members are, how nailers are marked.
/// </summary>
public class AdvancedConfig
{
    public MainFrameConfig MainFrameConfig { get; set; } = new MainFrameConfig();

    public SecondaryFramingConfig SecondaryFramingConfig { get; set; } = new SecondaryFramingConfig();

    public NailersMarkingConfig NailersMarkingSettings { get; set; } = new NailersMarkingConfig();

    public SheathingTrimmingSettings SheathingTrimmingSettings { get; set; } = new SheathingTrimmingSettings();

    public SheathingBlockedAreaConfig SheethingBlockedArea { get; set; } = new SheathingBlockedAreaConfig();

    public SidingTrimmingSettings SidingTrimmingSettings { get; set; } = new SidingTrimmingSettings();

    public SidingBlockedAreaConfig SidingBlockedArea { get; set; } = new SidingBlockedAreaConfig();
}

public class MainFrameConfig
{
    public PadsSettings PadsSettings { get; set; } = new PadsSettings();

    public PlatesSettings PlatesSettings { get; set; } = new PlatesSettings();

    public PadsNailingConfiguration PadsNailingSettings { get; set; } = new PadsNailingConfiguration();
}

public class PadsSettings
{
    public BottomPadType BottomPadsAs { get; set; }

    public TopPadType TopPadsAs { get; set; }
}

public enum BottomPadType
{
    HorizontalStud,
    HorizontalPanel
}

public enum TopPadType
{
    HorizontalStud,
    HorizontalPanel
}

public class PlatesSettings
{
    public PlatesTypes PlatesTypes { get; set; } = new PlatesTypes();
}

public class PlatesTypes
{
    public BottomPlateType BottomPlateAs { get; set; }

    public TopPlateType TopPlateAs { get; set; }
}

public enum BottomPlateType
{
    Plate,
    VerticalPanel
}

public enum TopPlateType
{
    Plate,
    VerticalPanel
}

/// <summary>One configuration per secondary framing layer, counted from the core; the last serves the layers beyond.</summary>
public class SecondaryFramingConfig
{
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<SecondaryFrameConfiguration> Configurations { get; set; } = new List<SecondaryFrameConfiguration>();
}

public class SecondaryFrameConfiguration
{
    public SecondaryFramingElementsType SecondaryFrameElementsAs { get; set; }
}

/// <summary>What a secondary framing layer's members are exported as: nailers, or studs (VerticalNailer).</summary>
public enum SecondaryFramingElementsType
{
    Nailer,
    VerticalNailer
}

/// <summary>The framing a layer holds: the main frame or secondary framing (nailers, battens).</summary>
public enum ConfigurationType
{
    MAINFRAME,
    SECONDARYFRAMING
}
