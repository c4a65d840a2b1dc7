using Autodesk.Revit.DB;
using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// How a frame, its mark and its component are named from the host's parameters.
/// </summary>
public class FrameMarkingRules
{
    public NamingRuleByParameter FrameNamingRule { get; set; } = new NamingRuleByParameter("Mark");

    public NamingRuleByParameter MarkNamingRule { get; set; } = new NamingRuleByParameter("Mark");

    public NamingRuleByParameter ComponentNamingRule { get; set; } = new NamingRuleByParameter("Mark");

    public string GenerateFrameName(Element host, string def, DocumentContainer docH) => FrameNamingRule.GetName(host, def);

    public string GenerateMarkName(Element host, string def, DocumentContainer docH) => MarkNamingRule.GetName(host, def);

    public string GenerateComponentName(Element host, string def, DocumentContainer docH) => ComponentNamingRule.GetName(host, def);
}
