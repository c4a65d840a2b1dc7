using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    /// <summary>
    /// A host element exported as a frame, with its configuration.
    /// </summary>
    public interface ICncFrame
    {
        FrameAnalyzerConfiguration FrameAnalyzerConfig { get; }

        Element GetHostElement();
    }
}
