namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;

/// <summary>
/// Turns one framing member of a parsed frame into a machine's part; null skips the member.
/// </summary>
public interface IBeamAsPartProvider<out T>
{
    T Provide(BeamAsPartProviderArgs item);
}
