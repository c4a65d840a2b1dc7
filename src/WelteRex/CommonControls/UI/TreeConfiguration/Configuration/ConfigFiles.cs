using System.IO;

namespace WelteRex.CommonControls.UI.TreeConfiguration.Configuration;

/// <summary>
/// Where a saved configuration lives: one file per configuration, named after it, in the
/// configurations' folder.
/// </summary>
public static class ConfigFiles
{
    public const string Extension = ".json";

    public static string GetPath(string folder, string name)
    {
        return Path.Combine(folder, name + Extension);
    }

    /// <summary>Deletes the saved file of the configuration named; its folder stays.</summary>
    public static void Delete(string folder, string name)
    {
        File.Delete(GetPath(folder, name));
    }
}
