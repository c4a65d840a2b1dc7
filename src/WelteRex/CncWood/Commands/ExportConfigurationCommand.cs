using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelteRex.CncWood.ExporterConfiguration.AdvancedSettingsSelection;
using WelteRex.CncWood.ExporterConfiguration.ExportSaveLocations;
using WelteRex.CncWood.ExporterConfiguration.OrderFramesBy;
using WelteRex.CncWood.ExporterConfiguration.ProjectInfo;
using WelteRex.CncWood.UI.Configuration.MainExportConfiguration.Controllers;
using WelteRex.CommonControls.UI.TreeConfiguration;
using WelteRex.ElementExtentions;

namespace WelteRex.CncWood.Commands
{
    /// <summary>
    /// Opens the export configurations of the machine exported for; OK saves the chosen one and
    /// makes it the one the export uses.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ExportConfigurationCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var window = new TreeConfigMainWindow { Title = "Export Configuration" };
            // The settings views show the chosen configuration: the window's view model is theirs.
            window.panelSettings.Children.Add(new ProjectInformationView());
            window.panelSettings.Children.Add(new ExportPersistanceSelection());
            window.panelSettings.Children.Add(new OrderFramesByView());
            window.panelSettings.Children.Add(new AdvancedConfigSelectionView());
            var manager = new MainExportConfigManager(window, new DocumentContainer(commandData.Application.ActiveUIDocument.Document));
            if (window.ShowDialog() != true)
            {
                return Result.Cancelled;
            }

            manager.SaveAndSetDefaultConfig();
            return Result.Succeeded;
        }
    }
}
