namespace WelteRex.Wpf.Common;

/// <summary>
/// Created by Preloader.Load so that the assembly holding the common WPF parts is loaded before XAML is parsed.
/// </summary>
public class Preload
{
}
