/*
 * Bundles shared theme resources with one resource set per theme type, populated with the light
 * and dark themes on construction.
 */
using System.Collections.Generic;

namespace WelteRex.Wpf.Styles;

internal class AvailableThemeResources {

	public IThemeResources CommonResources { get; set; }
	public Dictionary<ThemeType, IThemeResources> ThemesResources { get; set; } = [];


	public AvailableThemeResources() {
		this.CommonResources = new CommonTheme();
		// Add throws on a repeated key, so each theme type maps to exactly one resource set.
		this.ThemesResources.Add(ThemeType.Light, new LightTheme());
		this.ThemesResources.Add(ThemeType.Dark, new DarkTheme());
	}
}
