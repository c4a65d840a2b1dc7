using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.CommonControls.UI.ItemsSelection;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// The exported files' and folders' names made of the frames' parameters, and the parameter
    /// whose values split the frames into files.
    /// </summary>
    public class FileNamingConfigByParams
    {
        /// <summary>Stored in place of a parameter's uid when none is chosen.</summary>
        public const string NoParameterGuid = "991A5130-B7CD-4786-A564-9889F85808DD";

        public NamingRuleByParameter FileNamingByParams { get; set; } = new NamingRuleByParameter("Mark");

        public NamingRuleByParameter FolderNamingByParams { get; set; } = new NamingRuleByParameter();

        public string SplitByParameterGuid { get; set; } = NoParameterGuid;

        [JsonIgnore]
        public ParameterInfo SplitByParamInfo => new ParameterInfo(ChosenUid(SplitByParameterGuid));

        [JsonIgnore]
        public SelectionViewModel<ParameterDescriptor> FileNamingByParamsVM { get; set; }

        [JsonIgnore]
        public SelectionViewModel<ParameterDescriptor> FolderNamingByParamsVM { get; set; }

        [JsonIgnore]
        public SelectionViewModel<ParameterDescriptor> SplitByParameterVM { get; set; }

        /// <summary>The stored uid, or null for none.</summary>
        internal static string ChosenUid(string storedUid)
        {
            return storedUid == NoParameterGuid ? null : storedUid;
        }
    }
}
