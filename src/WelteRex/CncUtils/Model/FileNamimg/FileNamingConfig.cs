namespace WelteRex.CncUtils.Model.FileNamimg;

/// <summary>
/// The saved setup of the CNC file names that are not named by parameters.
/// </summary>
public class FileNamingConfig
{
}
