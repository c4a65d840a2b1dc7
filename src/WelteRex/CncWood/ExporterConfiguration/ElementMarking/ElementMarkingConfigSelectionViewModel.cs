using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace WelteRex.CncWood.ExporterConfiguration.ElementMarking;

/// <summary>
/// The naming of frames and members of a configuration, as a view shows it.
/// </summary>
public class ElementMarkingConfigSelectionViewModel
{
    public ElementMarkingConfigSelectionViewModel(DocumentContainer docH, ExportConfiguration config)
    {
        MarkingConfig = config.MarkingConfig;
    }

    public MarkingConfigVM MarkingConfig { get; }
}
