namespace WelteRex.CncWood.ExporterConfiguration;

/// <summary>
/// What a frame is analysed and exported with.
/// </summary>
public class FrameAnalyzerConfiguration
{
}
