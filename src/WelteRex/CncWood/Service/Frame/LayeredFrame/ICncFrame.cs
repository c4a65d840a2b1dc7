using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    /// <summary>
    /// A host element exported as a frame, with its configuration.
    /// </summary>
    public interface ICncFrame
    {
        FrameAnalyzerConfiguration FrameAnalyzerConfig { get; }

        Element GetHostElement();

        /// <summary>The frame's axes as seen from its exterior; null for a host that is not a wall.</summary>
        FrameVectors GetFrameVectors();
    }
}
