using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// A siding layer's top and bottom cuts, held back so that the frames written to one file can
    /// run them on as one line each; null where the layer has no such cut.
    /// </summary>
    public class SidingTrimingOperations
    {
        public TrimOperationsWithConfig Top { get; set; }

        public TrimOperationsWithConfig Bottom { get; set; }

        /// <summary>The cuts there are, the top first as the layer writes them when they are not held back.</summary>
        public IEnumerable<TrimOperationsWithConfig> TrimmingOperations => new[] { Top, Bottom }.Where(t => t != null);
    }

    /// <summary>
    /// A cut's points with the setting it was made by.
    /// </summary>
    public class TrimOperationsWithConfig
    {
        public TrimOperationsWithConfig(SidingTrimmingConfigItem config, List<ComponentOperation> operations)
        {
            Config = config;
            Operations = operations;
        }

        public SidingTrimmingConfigItem Config { get; }

        public List<ComponentOperation> Operations { get; set; }
    }
}
