using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.Framing.FramingServices;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    public class CncFrame : ICncFrame
    {
        private readonly HostObject _host;

        public CncFrame(HostObject host, FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            _host = host;
            FrameAnalyzerConfig = frameAnalyzerConfig;
        }

        public FrameAnalyzerConfiguration FrameAnalyzerConfig { get; }

        public Element GetHostElement()
        {
            return _host;
        }

        public FrameVectors GetFrameVectors()
        {
            return new FramingHost(_host).Fv;
        }
    }
}
