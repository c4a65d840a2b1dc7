namespace WelteRex.HelpWindow.ToolTipModlessWindow;

/// <summary>
/// An entry of the modeless help window; Preloader.Load creates one so that its assembly is loaded
/// before XAML is parsed.
/// </summary>
public class HelpItem
{
}
