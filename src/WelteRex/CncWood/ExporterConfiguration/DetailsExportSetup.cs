using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.ElementExtentions;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// Whether details are exported and which parameter marks them.
    /// </summary>
    public class DetailsExportSetup
    {
        public bool ExportDetailsVisible { get; set; }

        [JsonIgnore]
        public List<ParameterDescriptor> ExportedDetailMarkParameters { get; private set; }

        public void FillExportedDetailMarkParameters(DocumentContainer docH)
        {
            ExportedDetailMarkParameters = ParameterDescriptor.Collect(docH.Doc);
        }
    }
}
