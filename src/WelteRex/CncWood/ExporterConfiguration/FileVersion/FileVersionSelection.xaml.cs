/*
 * A user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace WelteRex.CncWood.ExporterConfiguration.FileVersion;

public partial class FileVersionSelection : UserControl
{
    public FileVersionSelection()
    {
        InitializeComponent();
    }
}
