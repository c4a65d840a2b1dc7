using System.Windows;

namespace WelteRex.CommonControls.UI.TreeConfiguration;

/// <summary>
/// The window listing the saved configurations with Save, Save As, Rename and Delete; OK closes
/// it with the chosen configuration accepted.
/// </summary>
public partial class TreeConfigMainWindow : Window
{
    public TreeConfigMainWindow()
    {
        InitializeComponent();
    }

    /// <summary>Shows the view model of the configuration chosen.</summary>
    public void BindCurrentConfig(object configVM)
    {
        DataContext = configVM;
    }

    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
