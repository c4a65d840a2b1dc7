using System.Windows;

namespace WelteRex.CncUtils.ExportDestination.View;

public partial class CncExportDestinationConfig
{
    public CncExportDestinationConfig() {
        // Builds the XAML layout; the named radio buttons and buttons are null until this runs.
        InitializeComponent();
    }

    /// <summary>Shows the destination chosen so far.</summary>
    public CncExportDestinationConfig(bool useProjectFileDirectory, string customDirectory) : this()
    {
        rbUserProjectFileDirectory.IsChecked = useProjectFileDirectory;
        rbCustomDirectory.IsChecked = !useProjectFileDirectory;
        CustomDirectory = customDirectory;
    }

    /// <summary>After OK: true for the project file's directory, false for CustomDirectory.</summary>
    public bool UseProjectFileDirectory => rbUserProjectFileDirectory.IsChecked == true;

    public string CustomDirectory { get; private set; }

    /// <summary>
    /// A custom directory is picked in a folder dialog before the window closes; cancelling that
    /// dialog keeps the window open.
    /// </summary>
    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        if (rbCustomDirectory.IsChecked == true)
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = CustomDirectory ?? "" };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            CustomDirectory = dialog.SelectedPath;
        }

        DialogResult = true;
    }
}
