/*
 * Wraps a Revit element name provider in a file name provider that is given the ".CDT" extension.
 */
using WelteRex.CncUtils.Model.FileNamimg.Providers;
using Autodesk.Revit.DB;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    public class FileNameProviderCdt4
    {
        public static IFileNameProvider Create(INameProvider<Element> nameProvider)
        {
            return new FileNameProviderByNameProvider(".CDT", nameProvider);
        }
    }
}
