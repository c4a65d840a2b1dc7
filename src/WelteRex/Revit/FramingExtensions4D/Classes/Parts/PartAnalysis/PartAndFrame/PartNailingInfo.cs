using System.Collections.Generic;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;

/// <summary>A part and the sources of its nailing lines.</summary>
public class PartNailingInfo
{
    public PartNailingInfo(PartAnalysisInfo partInfo, List<PartNailingSource> nailingSources)
    {
        PartInfo = partInfo;
        NailingSources = nailingSources;
    }

    public PartAnalysisInfo PartInfo { get; }

    public List<PartNailingSource> NailingSources { get; }
}
