using Newtonsoft.Json;

namespace WelteRex.CncWood.ExporterConfiguration.OrderFramesBy;

/// <summary>
/// The order of the exported frames (or of their members).
/// </summary>
public class FramesOrderBy
{
    /// <summary>Offers the parameters to order by.</summary>
    [JsonIgnore]
    public OrderByParameterInfosProvider OrderByCollectionProvider { get; set; }
}
