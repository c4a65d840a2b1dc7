using System.IO;
using WelteRex.CommonControls.HelperClasses;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;

namespace WelteRex.AddIn;

/// <summary>
/// The settings the add-in ships with, read from WelteRex.settings.json beside WelteRex.dll or
/// from the file the environment variable WELTEREX_SETTINGS names.
/// </summary>
public class AddInSettings
{
    public const string PathVariable = "WELTEREX_SETTINGS";

    /// <summary>The machine the user exports for.</summary>
    public CncType SawType { get; set; }

    public static AddInSettings Load()
    {
        var path = Environment.GetEnvironmentVariable(PathVariable);
        if (string.IsNullOrEmpty(path))
        {
            // CodeBase is the file the add-in was loaded from, also when the host shadow-copies it.
            path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AddInSettings).Assembly.CodeBase).LocalPath), "WelteRex.settings.json");
        }

        return JsonDeserializer<AddInSettings>.DeserializeJsonFromPath(path);
    }
}
