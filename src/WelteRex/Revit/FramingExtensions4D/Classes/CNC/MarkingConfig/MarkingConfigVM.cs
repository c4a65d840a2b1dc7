using WelteRex.ElementUtils.StorageClasses;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// The naming of frames and of their members; a member type without a rule of its own takes the
/// default rule.
/// </summary>
public class MarkingConfigVM
{
    public FrameMarkingRules FrameMarkingRules { get; set; } = new FrameMarkingRules();

    public CNCMarkingRule DefaultMarkingRule { get; set; } = new CNCMarkingRule();

    public Dictionary<CNCElementType, CNCMarkingRule> ElementTypeMarkingRules { get; set; } = new Dictionary<CNCElementType, CNCMarkingRule>();

    public MembersMarkingRules PlatesMarkingRules { get; set; } = new MembersMarkingRules();

    public MembersMarkingRules StudsMarkingRules { get; set; } = new MembersMarkingRules();

    public SidingMarkingRules SidingMarkingRules { get; set; } = new SidingMarkingRules();

    public CNCMarkingRule GetMarkingConfigForElementType(CNCElementType type)
    {
        return ElementTypeMarkingRules.TryGetValue(type, out var rule) ? rule : DefaultMarkingRule;
    }
}
