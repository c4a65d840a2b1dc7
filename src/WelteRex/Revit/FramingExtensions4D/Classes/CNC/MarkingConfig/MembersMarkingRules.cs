using Autodesk.Revit.DB;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

/// <summary>
/// How one kind of framing member (plates or studs) is named and labelled in the machine's data.
/// </summary>
public class MembersMarkingRules
{
    public NamingRuleByParameter ElementNamingRule { get; set; } = new NamingRuleByParameter("Mark");

    public MarkNamingRule MarkNamingRule { get; set; } = new MarkNamingRule();

    public CommonNamingRule CommonNamingRule { get; set; } = new CommonNamingRule();

    public string GenerateElementName(Element e) => ElementNamingRule.GetName(e, "");

    public string GenerateMarkName(Element e) => MarkNamingRule.GetName(e, "");
}

/// <summary>The label written on a member, and where its text goes.</summary>
public class MarkNamingRule : NamingRuleByParameter
{
    public MarkNamingRule() : base("Mark")
    {
    }

    public TextPositioningRule TextPositioningRule { get; set; } = new TextPositioningRule();
}

public class TextPositioningRule
{
    /// <summary>The label's distance from the member's start, in feet.</summary>
    public double TextPositionOffset { get; set; } = 0.82020997;
}

public class CommonNamingRule
{
    public bool MarkMembers { get; set; } = true;

    public LayoutMarkingSideEnum MarkingSide { get; set; } = LayoutMarkingSideEnum.F1;

    /// <summary>The positions of the members meeting a member are marked on it.</summary>
    public bool PrintMembersPositions { get; set; }
}

/// <summary>The member's face a label is written on.</summary>
public enum LayoutMarkingSideEnum
{
    F1,
    F2,
    F3,
    F4,
    F5
}

/// <summary>How sidings are marked on the nailers they are fixed to.</summary>
public class SidingMarkingRules
{
    public SidingMarkingOnNailerConfig SidingMarkingOnNailerConfig { get; set; } = new SidingMarkingOnNailerConfig();
}

public class SidingMarkingOnNailerConfig
{
    public bool DoMarking { get; set; }
    public bool MarkHorizontalTop { get; set; }
    public bool MarkHorizontalBottom { get; set; }
    public bool MarkVerticalLeft { get; set; }
    public bool MarkVerticalRight { get; set; }

    /// <summary>The nailers marked; all when its parameter is empty.</summary>
    public ElementFilterByParameter NailersFilter { get; set; } = new ElementFilterByParameter();

    /// <summary>The sidings whose edges are marked; all when its parameter is empty.</summary>
    public ElementFilterByParameter SidingsFilter { get; set; } = new ElementFilterByParameter();
}

/// <summary>Elements whose parameter has the value; every element when no parameter is named.</summary>
public class ElementFilterByParameter
{
    public string ParameterName { get; set; } = "";

    public string Value { get; set; } = "";

    public bool Belongs(Element e)
    {
        return string.IsNullOrEmpty(ParameterName) || new NamingRuleByParameter(ParameterName).GetName(e, "") == Value;
    }
}
