using System.Windows.Controls;

namespace WelteRex.CncWood.ExporterConfiguration.ExportSaveLocations;

/// <summary>
/// Interaction logic for ExportPersistanceSelectionView.xaml.
/// </summary>
public partial class ExportPersistanceSelection : UserControl
{
    public ExportPersistanceSelection()
    {
        // Both radio buttons share one parent panel, so WPF groups them: checking one unchecks the
        // other.
        InitializeComponent();
    }
}
