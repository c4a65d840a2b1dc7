using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WelteRex.CollectionExtensions;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

/// <summary>
/// One value of a sheathing nailing setup, given per sheathing layer counted from the frame
/// outwards (1 is the layer on the frame); layers past the last value take the last value.
/// </summary>
public class CncNailingConfigItem
{
    public NailingLineOffsetType NailingOffsetType { get; set; }

    public NailingLinePosition Position { get; set; }

    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<double> Values { get; set; } = new List<double>();

    public double GetValueForLayer(int layerNumber)
    {
        return Values.ForLayerFromCore(layerNumber);
    }
}
