/*
 * A user control with no logic of its own; all its content comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelteRex.CncWood.ExporterConfiguration.ProjectInfo;

/// <summary>
/// Interaction logic for ProjectInformationView.xaml
/// </summary>
public partial class ProjectInformationView : UserControl
{
    public ProjectInformationView()
    {
        // Builds the elements declared in the XAML.
        InitializeComponent();
    }
}
