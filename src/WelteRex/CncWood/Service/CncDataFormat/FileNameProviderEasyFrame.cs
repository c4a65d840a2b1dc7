using WelteRex.CncUtils.Model.FileNamimg.Providers;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// Factory for file-name providers of the EasyFrame formats: ".ezx" for WoodStudio, ".ezf" for
    /// the other machines.
    /// </summary>
    public class FileNameProviderEasyFrame
    {
        public static IFileNameProvider Create(DocumentContainer docH, NamingRuleByParameter namingRule)
        {
            return new FileNameProviderByNameProvider(Core.SawType == CncType.WoodStudio ? ".ezx" : ".ezf", namingRule);
        }
    }
}
