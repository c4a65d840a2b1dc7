using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// Which project information goes into the exported files.
    /// </summary>
    public class ProjectInfoConfig
    {
        /// <summary>The parameters of the document's project information.</summary>
        [JsonIgnore]
        public List<ParameterDescriptor> AvailableParameters { get; private set; }

        public void FillAvailableParametersFromProjectInfo(Document doc)
        {
            AvailableParameters = ParameterDescriptor.Collect(new Element[] { doc.ProjectInformation });
        }
    }
}
