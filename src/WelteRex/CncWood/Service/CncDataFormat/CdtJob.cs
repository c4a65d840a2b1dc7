/*
 * Pairs an output file name with its analyzed frames; the frame list starts empty, so callers can
 * add frames without creating it first.
 */
using System.Collections.Generic;
using WelteRex.GeometryAnalyzer.FrameElement.T4;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    public class CdtJob
    {
        public string FileName { get; set; }
        public List<LayeredHostM> AnalyzedFrames { get; set; } = new List<LayeredHostM>();
    }
}
