/*
 * Wraps an element name provider in a file name provider that is configured with the ".btl"
 * extension.
 */
using WelteRex.CncUtils.Model.FileNamimg.Providers;
using Autodesk.Revit.DB;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    public class FileNameProviderBtl
    {
        public static IFileNameProvider Create(INameProvider<Element> nameProvider)
        {
            return new FileNameProviderByNameProvider(".btl", nameProvider);
        }
    }
}
