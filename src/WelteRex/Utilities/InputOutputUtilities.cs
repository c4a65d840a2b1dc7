using System.IO;
using System.Windows.Forms;

namespace WelteRex.Utilities;

public static class InputOutputUtilities
{
    /// <summary>The longest full path Windows accepts.</summary>
    public const int MaxPathLength = 259;

    /// <summary>
    /// Whether the full path is short enough to write; a longer one is reported when showMessage.
    /// </summary>
    public static bool CheckFilePathLength(string path, bool showMessage)
    {
        if (path.Length <= MaxPathLength)
        {
            return true;
        }

        if (showMessage)
        {
            MessageBox.Show($"The path is longer than {MaxPathLength} characters:\n{path}", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        return false;
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }
}
