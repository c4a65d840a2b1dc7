using Autodesk.Revit.DB;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.ElementExtentions;

namespace WelteRex.CncWood.ExporterConfiguration.FileNamings;

/// <summary>
/// Offers the document's parameters as the parts of the file and folder names, with the parts of
/// the configuration chosen.
/// </summary>
public class FileNamingPartsFiller
{
    private readonly List<ParameterDescriptor> _parameters;

    public FileNamingPartsFiller(DocumentContainer docH)
    {
        _parameters = ParameterDescriptor.Collect(docH.Doc, typeof(HostObject));
    }

    public void Fill(FileNamingConfigByParams config)
    {
        config.FileNamingByParamsVM = ParameterDescriptor.CreateSelection(_parameters, config.FileNamingByParams.NamingParts);
        config.FolderNamingByParamsVM = ParameterDescriptor.CreateSelection(_parameters, config.FolderNamingByParams.NamingParts);
    }
}
