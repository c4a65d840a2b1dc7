using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;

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
    }
}
