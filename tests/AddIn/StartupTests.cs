using Autodesk.Revit.UI;
using WelteRex.AddIn;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;

namespace WelteRex.Tests.AddIn;

public class StartupTests
{
    [Fact]
    public void StartupReadsTheMachineFromTheShippedSettingsOrTheFileTheEnvironmentNames()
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
            new WelteRexApplication().OnStartup(new UIControlledApplication());
            Assert.Equal(CncType.Easyframe, Core.SawType);
        }
        finally
        {
            Environment.SetEnvironmentVariable(AddInSettings.PathVariable, null);
            Core.SawType = previous;
            File.Delete(file);
        }
    }
}
