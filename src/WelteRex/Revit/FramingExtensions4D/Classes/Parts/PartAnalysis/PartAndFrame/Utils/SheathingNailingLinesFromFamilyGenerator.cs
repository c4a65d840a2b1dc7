using Autodesk.Revit.DB;
using WelteRex.ElementUtils;

namespace WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame.Utils;

/// <summary>
/// Reads nailing-line family instances: line-based instances with a nail spacing, placed on a
/// sheet; the parameters are read from the instance, else from its type.
/// </summary>
public static class SheathingNailingLinesFromFamilyGenerator
{
    public const string SpacingParameter = "Nail Spacing";
    public const string EndNailParameter = "Nail On End";
    public const string ToolParameter = "Nailing Tool";

    public static bool IsNailingLineElement(Element element)
    {
        return element is FamilyInstance { Location: LocationCurve }
               && ParameterUtilsAc.GetInstanceOrTypeParameter(element, SpacingParameter) != null;
    }

    public static bool AddEndNail(Element element)
    {
        return ParameterUtilsAc.GetInstanceOrTypeParameter(element, EndNailParameter)?.AsInteger() == 1;
    }

    /// <summary>In feet.</summary>
    public static double GetSpacing(Element element)
    {
        return ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(ParameterUtilsAc.GetInstanceOrTypeParameter(element, SpacingParameter));
    }

    public static int GetToolIndex(Element element)
    {
        var parameter = ParameterUtilsAc.GetInstanceOrTypeParameter(element, ToolParameter);
        return parameter?.StorageType == StorageType.Double ? (int) Math.Round(parameter.AsDouble()) : parameter?.AsInteger() ?? 0;
    }
}
