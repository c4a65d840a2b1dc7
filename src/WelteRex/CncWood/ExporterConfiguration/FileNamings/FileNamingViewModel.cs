using WelteRex.CncUtils.BuisnessLogic.Providers;
using WelteRex.CncUtils.Model.FileNamimg;

namespace WelteRex.CncWood.ExporterConfiguration.FileNamings;

/// <summary>
/// The file naming setup as a view shows it.
/// </summary>
public class FileNamingViewModel
{
    public FileNamingViewModel(FileNamingConfig config, NamePrefixesProviderCnc prefixesProvider, bool isVisible)
    {
        Config = config;
        PrefixesProvider = prefixesProvider;
        IsVisible = isVisible;
    }

    public FileNamingConfig Config { get; }

    public NamePrefixesProviderCnc PrefixesProvider { get; }

    public bool IsVisible { get; }
}
