namespace WelteRex.Wpf.Styles;

public enum ThemeType {
	Light,
	Dark
}
