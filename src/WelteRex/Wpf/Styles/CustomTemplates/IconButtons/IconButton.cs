using System.Windows.Controls;

namespace WelteRex.Wpf.Styles.CustomTemplates.IconButtons;

/// <summary>
/// The styles' button with an icon as its content.
/// </summary>
public class IconButton : Button {
}
