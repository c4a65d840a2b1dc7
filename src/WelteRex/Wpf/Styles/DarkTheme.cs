namespace WelteRex.Wpf.Styles;

/// <summary>
/// The dark theme's resources.
/// </summary>
public class DarkTheme : IThemeResources {
}
