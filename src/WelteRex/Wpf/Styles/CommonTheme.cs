namespace WelteRex.Wpf.Styles;

/// <summary>
/// The resources every theme shares.
/// </summary>
public class CommonTheme : IThemeResources {
}
