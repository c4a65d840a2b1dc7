using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.CncUtils.Model.FileNamimg.Providers;
using WelteRex.CommonControls.UI.ItemsSelection;
using WelteRex.ElementUtils;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;

/// <summary>
/// Names an element by the values of some of its parameters, in order, joined by the separator.
/// </summary>
public class NamingRuleByParameter : INameProvider<Element>
{
    public NamingRuleByParameter(params string[] namingParts)
    {
        NamingParts = namingParts.ToList();
    }

    /// <summary>The uids of the parameters: shared GUIDs or names.</summary>
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<string> NamingParts { get; set; }

    public string Separator { get; set; } = "_";

    /// <summary>
    /// Each part's value on the element, else on its type: numbers and element ids as shown,
    /// text as stored. Empty values are left out.
    /// </summary>
    public string GetName(Element item)
    {
        var values = NamingParts.Select(part => ParameterUtilsAc.GetParameterValueString(new ParameterInfo(part).GetParameter(item, false, true)));
        return string.Join(Separator, values.Where(v => !string.IsNullOrEmpty(v)));
    }

    /// <summary>The rule's name for the element, or def when it is empty.</summary>
    public string GetName(Element item, string def)
    {
        var name = GetName(item);
        return string.IsNullOrEmpty(name) ? def : name;
    }

    /// <summary>
    /// Takes the parts chosen in the selection, in order; without a selection the rule stays as it is.
    /// </summary>
    public static NamingRuleByParameter FillNamingPartsFromSelectedVm(SelectionViewModel<ParameterDescriptor> vm, NamingRuleByParameter rule)
    {
        if (vm == null)
        {
            return rule;
        }

        rule ??= new NamingRuleByParameter();
        rule.NamingParts = vm.SelectedItems.Select(i => i.Value.Uid).ToList();
        return rule;
    }
}
