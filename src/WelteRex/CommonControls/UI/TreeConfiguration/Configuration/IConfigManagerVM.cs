namespace WelteRex.CommonControls.UI.TreeConfiguration.Configuration;

/// <summary>
/// Manages the saved configurations shown in a configuration window; T is the view model of the
/// configuration chosen.
/// </summary>
public interface IConfigManagerVM<out T>
{
    T GetCurentConfigVM();

    /// <summary>Saves the chosen configuration and makes it the one used by default.</summary>
    bool SaveAndSetDefaultConfig();
}
