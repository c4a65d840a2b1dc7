using Autodesk.Revit.DB;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.ExporterConfiguration.FileNamings;

namespace WelteRex.CncWood.UI.Configuration.MainExportConfiguration.Models
{
    /// <summary>
    /// What the export configuration window shows of the chosen configuration. Its parameter
    /// choices are offered from the document; the name parts only where a filler is given.
    /// </summary>
    public class MainExportConfigTreeWindowVM
    {
        public MainExportConfigTreeWindowVM(ExportConfiguration config, FileNamingPartsFiller fileNamingPartsFiller)
        {
            SAS = config;
            var byParams = config.FileNamingConfigByParams;
            byParams.SplitByParameterVM = ParameterDescriptor.CreateSelection(ParameterDescriptor.Collect(config.DocH.Doc, typeof(HostObject)),
                                                                              [FileNamingConfigByParams.ChosenUid(byParams.SplitByParameterGuid)]);
            fileNamingPartsFiller?.Fill(byParams);
        }

        /// <summary>The configuration chosen, with its settings.</summary>
        public ExportConfiguration SAS { get; }
    }
}
