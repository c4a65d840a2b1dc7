using System.Windows.Forms;

namespace WelteRex.Revit.Extentions.Utilities;

public static class ProgressUtilities
{
    /// <summary>The progress window of the command that is running, if it shows one.</summary>
    public static Form Window { get; set; }

    /// <summary>
    /// Hides the progress window so that a message in front of it can be read; close ends it.
    /// </summary>
    public static void Hide(bool close)
    {
        if (Window == null)
        {
            return;
        }

        Window.Hide();
        if (close)
        {
            Window.Close();
            Window = null;
        }
    }
}
