using WelteRex.CncWood.Utils;
using WelteRex.ElementExtentions;

namespace WelteRex.CncWood.ExporterConfiguration.AdvancedSettingsSelection;

/// <summary>
/// The advanced configuration choice, shown only for the machines that have one.
/// </summary>
public class AdvancedConfigSelectionViewModel
{
    public AdvancedConfigSelectionViewModel(DocumentContainer docH, ExportConfiguration config)
    {
        IsVisible = Core.SawType.AdvancedConfigurationAvailable();
    }

    public bool IsVisible { get; }
}
