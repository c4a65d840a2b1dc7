using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;

namespace WelteRex.CncUtils.Model.FileNamimg.Providers;

/// <summary>
/// Names a frame's file by its host's name from the name provider (its id when that is empty),
/// frames joined by "_"; a name given already gets "_2", "_3" and so on.
/// </summary>
public class FileNameProviderByNameProvider(string extension, INameProvider<Element> nameProvider) : IFileNameProvider
{
    private readonly HashSet<string> _issuedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private string _extension = extension;

    public string GenerateFileName(IParsedHost frame)
    {
        return GenerateFileName(new List<IParsedHost> { frame });
    }

    public string GenerateFileName(List<IParsedHost> frames)
    {
        var name = string.Join("_", frames.Select(f => f.Frame.GetHostElement()).Select(NameOf).Distinct());
        var unique = name;
        for (var i = 2; !_issuedNames.Add(unique); i++)
        {
            unique = $"{name}_{i}";
        }

        return unique + _extension;
    }

    public void ClearNames()
    {
        _issuedNames.Clear();
    }

    public IFileNameProvider FileExtention(string newExtension)
    {
        _extension = newExtension;
        return this;
    }

    private string NameOf(Element host)
    {
        var name = nameProvider.GetName(host);
        return string.IsNullOrWhiteSpace(name) ? host.Id.ToString() : name;
    }
}
