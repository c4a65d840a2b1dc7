using System.Windows;

namespace WelteRex.CommonControls.UI.GetValueViews;

/// <summary>
/// Asks for one text value: the caller sets the title, the label and the proposed text, and
/// reads tbValue after OK.
/// </summary>
public partial class GetValue : Window
{
    public GetValue()
    {
        InitializeComponent();
    }

    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
