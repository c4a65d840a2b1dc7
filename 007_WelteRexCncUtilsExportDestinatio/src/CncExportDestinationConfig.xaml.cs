using WelteRex.Common;
using WelteRex.Revit.Extentions;
using WelteRex.Wpf.Extensions;
using Autodesk.Revit.UI;
using System.Windows;

namespace WelteRex.CncUtils.ExportDestination.View;

public partial class CncExportDestinationConfig
{
    public CncExportDestinationConfig() {
        // Builds the XAML layout; the named radio buttons and buttons are null until this runs.
        InitializeComponent();
    }
}
