using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// How the members of a frame are exported.
    /// </summary>
    public class FrameElementsConfig
    {
        [JsonIgnore]
        public Document Doc { get; set; }

        /// <summary>The members are only marked by the machine, not cut.</summary>
        public bool OnlyMarking { get; set; }

        /// <summary>The parameters the members' files can be separated by.</summary>
        [JsonIgnore]
        public List<ParameterDescriptor> AvailableParameters { get; private set; }

        public void FillAvailableParametersForElementsFileSeparation(Document doc)
        {
            AvailableParameters = ParameterDescriptor.Collect(doc, typeof(FamilyInstance));
        }
    }
}
