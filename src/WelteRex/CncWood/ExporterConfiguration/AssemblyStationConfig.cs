using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.CommonControls.UI.ItemsSelection;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// How the frames reach the assembly station: each in its own file or all merged into one, and
    /// the parameter whose values split them into bundles.
    /// </summary>
    public class AssemblyStationConfig
    {
        [JsonIgnore]
        public Document Doc { get; set; }

        /// <summary>Merges the exported frames into one file.</summary>
        public bool JointToOneFile { get; set; }

        /// <summary>In a merged file, the top and bottom siding cuts of the frames run on as one line each.</summary>
        public bool MergeSidingTrimmingLine { get; set; }

        /// <summary>The gap (feet) the station leaves between frames following one another in a merged file.</summary>
        public double SpacingBetweenFrames { get; set; }

        public string SplitBundlesByParameterGuid { get; set; } = FileNamingConfigByParams.NoParameterGuid;

        [JsonIgnore]
        public SelectionViewModel<ParameterDescriptor> SplitBundlesByParameterVM { get; set; }

        public void FillAvailableFramesParameters(Document doc)
        {
            SplitBundlesByParameterVM = ParameterDescriptor.CreateSelection(ParameterDescriptor.Collect(doc, typeof(HostObject)),
                                                                            [FileNamingConfigByParams.ChosenUid(SplitBundlesByParameterGuid)]);
        }
    }
}
