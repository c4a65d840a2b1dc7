namespace WelteRex.Wpf.Extensions;

/// <summary>
/// Created by Preloader.Load so that the assembly holding the WPF extensions is loaded before XAML is parsed.
/// </summary>
public class WpfStylesPreload
{
}
