using System.Collections.Generic;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis
{
    public class NailingLinesProviderResult
    {
        public CurrentCncNailingConfiguration AppliedCncNailingConfiguration { get; set; }

        public List<NailingCurve> NailCurves { get; set; }
    }
}
