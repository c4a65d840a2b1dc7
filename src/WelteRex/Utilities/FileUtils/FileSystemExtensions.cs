using System.IO;
using System.Windows.Forms;
using Ac.Mui;
using WelteRex.Revit.Extentions.Utilities;

namespace WelteRex.Utilities.FileUtils;

public static class FileSystemExtensions
{
    /// <summary>
    /// True when the text can name a file: not blank and free of the characters file names
    /// cannot hold. Otherwise false, after a warning when showMessage.
    /// </summary>
    public static bool IsFileNameValid(this string name, bool showMessage)
    {
        var valid = !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        if (!valid && showMessage)
        {
            MessageBoxUtilities.ShowMessage(Localization.GetString("messageInvalidFileName"), MessageBoxIcon.Warning, true);
        }

        return valid;
    }

    /// <summary>
    /// Copies the folder with all its files and subfolders into the destination, which is made
    /// when missing.
    /// </summary>
    public static void CopyDirectoryAndSubDirectories(this string sourceDirectory, string destinationDirectory, bool overwrite)
    {
        var source = new DirectoryInfo(sourceDirectory);
        if (!source.Exists)
        {
            throw new DirectoryNotFoundException(sourceDirectory);
        }

        Directory.CreateDirectory(destinationDirectory);
        foreach (var file in source.GetFiles())
        {
            file.CopyTo(Path.Combine(destinationDirectory, file.Name), overwrite);
        }

        foreach (var directory in source.GetDirectories())
        {
            directory.FullName.CopyDirectoryAndSubDirectories(Path.Combine(destinationDirectory, directory.Name), overwrite);
        }
    }
}
