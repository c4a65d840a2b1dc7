namespace WelteRex.Wpf.Styles;

/// <summary>
/// Created by Preloader.Load so that the assembly holding the styles is loaded before XAML is parsed.
/// </summary>
public class WpfStylesPreload {
}
