using Autodesk.Revit.UI;
using WelteRex.AddIn;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;

namespace WelteRex.Tests.AddIn;

public class StartupTests
{
    [Fact]
    public void StartupRegistersTheQuickHidePaneAndReadsTheMachineFromTheShippedSettingsOrTheFileTheEnvironmentNames()
    {
        var file = Path.GetTempFileName();
        var previous = Core.SawType;
        try
        {
            File.WriteAllText(file, "{ \"SawType\": \"Gannomat111\" }");
            Environment.SetEnvironmentVariable(AddInSettings.PathVariable, file);
            new WelteRexApplication().OnStartup(new UIControlledApplication());
            Assert.Equal(CncType.Gannomat111, Core.SawType);

            Environment.SetEnvironmentVariable(AddInSettings.PathVariable, null);
            var application = new UIControlledApplication();
            Assert.Equal(Result.Succeeded, new WelteRexApplication().OnStartup(application));
            Assert.Equal(CncType.Easyframe, Core.SawType);
            // Setting the pane up (floating 600x420 at (100,100), hidden at first) needs WPF, which Mono lacks.
            Assert.NotNull(application.DockablePanes[WelteRexApplication.QuickHidePaneId]);
        }
        finally
        {
            Environment.SetEnvironmentVariable(AddInSettings.PathVariable, null);
            Core.SawType = previous;
            File.Delete(file);
        }
    }
}
