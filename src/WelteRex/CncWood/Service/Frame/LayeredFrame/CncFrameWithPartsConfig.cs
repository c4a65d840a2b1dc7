/*
 * Bundles a CNC frame with its parts, split into those keyed to an analyzer configuration and
 * Revit elements that have none.
 */
using WelteRex.CncWood.ExporterConfiguration;
using System.Collections.Generic;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame
{
    public class CncFrameWithPartsConfig
    {
        public ICncFrame Frame { get; private set; }

        public Dictionary<string, FrameAnalyzerConfiguration> PartsWithConfigs { get; set; }
            = new Dictionary<string, FrameAnalyzerConfiguration>();

        public List<Autodesk.Revit.DB.Element> PartsWithoutConfig = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// Frame is set only here; both part collections start empty.
        /// </summary>
        public CncFrameWithPartsConfig(ICncFrame frame)
        {
            Frame = frame;
        }

    }
}
