using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WelteRex.CncUtils.ExportDestination.View;
using WelteRex.CncWood.UI.Configuration.MainExportConfiguration.Models;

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

    private ExportPersistanceConfig Destination => (DataContext as MainExportConfigTreeWindowVM)?.SAS.ExportPersistanceConfig;

    private void rbUserProjectFileDirectory_Click(object sender, RoutedEventArgs e)
    {
        if (Destination != null)
        {
            Destination.UseProjectFileDirectory = true;
        }
    }

    /// <summary>
    /// The folder is picked in the destination window; its OK stores the choice in the chosen
    /// configuration, its Cancel leaves the configuration as it was.
    /// </summary>
    private void rbCustomDirectory_Click(object sender, RoutedEventArgs e)
    {
        var destination = Destination;
        if (destination == null)
        {
            return;
        }

        var window = new CncExportDestinationConfig(false, destination.CustomDirectory) { Owner = Window.GetWindow(this) };
        if (window.ShowDialog() == true)
        {
            destination.UseProjectFileDirectory = window.UseProjectFileDirectory;
            destination.CustomDirectory = window.CustomDirectory;
        }

        // The bindings are one way: the buttons show the configuration's choice again.
        rbUserProjectFileDirectory.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateTarget();
        rbCustomDirectory.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateTarget();
    }
}
