using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

/// <summary>
/// A nailing setup as it applies to one sheathing layer.
/// </summary>
public class CurrentCncNailingConfiguration
{
    public CurrentCncNailingConfiguration(CncNailingConfiguration nailingConfiguration, int sheathingLayerNumber)
    {
        NailingConfiguration = nailingConfiguration;
        SheathingLayerNumber = sheathingLayerNumber;
    }

    public CncNailingConfiguration NailingConfiguration { get; }

    /// <summary>The layer counted from the frame outwards, from 1.</summary>
    public int SheathingLayerNumber { get; }

    /// <summary>The value for this layer; 0 when the setup has none.</summary>
    public double GetOffset(NailingLineOffsetType offsetType)
    {
        return Find(offsetType)?.GetValueForLayer(SheathingLayerNumber) ?? 0;
    }

    public NailingLinePosition GetNailingLinePosition(NailingLineOffsetType offsetType)
    {
        return Find(offsetType)?.Position ?? NailingLinePosition.ByOffset;
    }

    private CncNailingConfigItem Find(NailingLineOffsetType offsetType)
    {
        return NailingConfiguration?.ConfigItems?.Find(x => x.NailingOffsetType == offsetType);
    }
}
