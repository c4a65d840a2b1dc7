namespace WelteRex.Wpf.Styles;

/// <summary>
/// A set of theme resources: the common one or that of a theme kind.
/// </summary>
public interface IThemeResources {
}
