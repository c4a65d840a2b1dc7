namespace WelteRex.Wpf.Controls;

/// <summary>
/// Created by Preloader.Load so that the assembly holding the WPF controls is loaded before XAML is parsed.
/// </summary>
public class Preload
{
}
