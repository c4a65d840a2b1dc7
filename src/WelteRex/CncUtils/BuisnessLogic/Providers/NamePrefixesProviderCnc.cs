namespace WelteRex.CncUtils.BuisnessLogic.Providers;

/// <summary>
/// What the CNC file names can start with, offered by the file naming view.
/// </summary>
public class NamePrefixesProviderCnc
{
}
