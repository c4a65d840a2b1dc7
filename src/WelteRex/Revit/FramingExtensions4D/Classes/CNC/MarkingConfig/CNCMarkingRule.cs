using Autodesk.Revit.DB;
using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// How a framing member's texts are named from its parameters.
/// </summary>
public class CNCMarkingRule
{
    public NamingRuleByParameter MaterialNamingRule { get; set; } = new NamingRuleByParameter("Structural Material");

    public NamingRuleByParameter MemberTypeNamingRule { get; set; } = new NamingRuleByParameter("Framing Member Description");

    public NamingRuleByParameter MemberTypeIdNamingRule { get; set; } = new NamingRuleByParameter("Framing Member Description");

    public NamingRuleByParameter MarkLabelNamingRule { get; set; } = new NamingRuleByParameter("Mark");

    public NamingRuleByParameter SpeciesNamingRule { get; set; } = new NamingRuleByParameter("Species");

    public string GenerateMaterialName(Element e, string def, DocumentContainer docH) => MaterialNamingRule.GetName(e, def);

    public string GenerateMemberTypeName(Element e, string def, DocumentContainer docH) => MemberTypeNamingRule.GetName(e, def);

    public string GenerateMemberTypeIdName(Element e, string def, DocumentContainer docH) => MemberTypeIdNamingRule.GetName(e, def);

    public string GenerateMarkLabelName(Element e, string def, DocumentContainer docH) => MarkLabelNamingRule.GetName(e, def);

    public string GenerateSpeciesName(Element e, string def, DocumentContainer docH) => SpeciesNamingRule.GetName(e, def);
}
