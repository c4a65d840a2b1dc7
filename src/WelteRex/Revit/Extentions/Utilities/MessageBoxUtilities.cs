using System.Windows.Forms;

namespace WelteRex.Revit.Extentions.Utilities
{
    public static class MessageBoxUtilities
    {
        private const string Caption = "WelteRex";

        /// <summary>
        /// Shows the message with an OK button; topMost puts it in front of every window.
        /// </summary>
        public static void ShowMessage(string message, MessageBoxIcon icon, bool topMost)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1,
                            topMost ? MessageBoxOptions.DefaultDesktopOnly : 0);
        }
    }
}
