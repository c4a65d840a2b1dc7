using Autodesk.Revit.DB;
using WelteRex.BimCore.Models.Parameters;

namespace WelteRex.ElementUtils;

/// <summary>
/// Reads parameters of an element, from the element itself or else from its type.
/// </summary>
public static class ParameterUtilsAc
{
    public static Parameter GetTypeParameter(Element element, string name)
    {
        return element?.Document.GetElement(element.GetTypeId())?.LookupParameter(name);
    }

    public static Parameter GetInstanceOrTypeParameter(Element element, string name)
    {
        return new ParameterInfo(name).GetParameter(element, false, true);
    }

    public static Parameter GetInstanceOrTypeParameter(Element element, BuiltInParameter parameterId)
    {
        return element?.get_Parameter(parameterId) ?? element?.Document.GetElement(element.GetTypeId())?.get_Parameter(parameterId);
    }

    /// <summary>The element an element-id parameter points at; null when there is none.</summary>
    public static Element GetParameterInstanceOrTypeValueAsElement(Element element, BuiltInParameter parameterId)
    {
        var parameter = GetInstanceOrTypeParameter(element, parameterId);
        return parameter?.StorageType == StorageType.ElementId ? element.Document.GetElement(parameter.AsElementId()) : null;
    }

    /// <summary>The value as text; "" when the parameter is missing.</summary>
    public static string GetParameterValueInstaceOrTypeAsStringNotNullable(Element element, string name)
    {
        return GetParameterValueString(element, name) ?? "";
    }

    /// <summary>Text as it is, other values as Revit displays them; null when missing.</summary>
    public static string GetParameterValueString(Element element, string name)
    {
        return GetParameterValueString(GetInstanceOrTypeParameter(element, name));
    }

    public static string GetParameterValueString(Parameter parameter)
    {
        return parameter?.StorageType == StorageType.String ? parameter.AsString() : parameter?.AsValueString();
    }

    public static double GetParameterValueAsDoubleNotNullable(Parameter parameter)
    {
        return parameter?.StorageType == StorageType.Double ? parameter.AsDouble() : 0;
    }

    /// <summary>A yes/no value; false when the parameter is missing.</summary>
    public static bool GetParameterValueAsBooleanNotNullable(Element element, BuiltInParameter parameterId)
    {
        return GetInstanceOrTypeParameter(element, parameterId)?.AsInteger() == 1;
    }

    /// <summary>The number; 0 when the parameter is missing.</summary>
    public static double GetParameterValueInstaceOrTypeDoubleNotNulable(this Element element, string name)
    {
        Parameter found = null;
        return element.GetParameterValueInstaceOrTypeDoubleNotNulable(name, ref found);
    }

    /// <summary>The number; found is the parameter read, null when it is missing.</summary>
    public static double GetParameterValueInstaceOrTypeDoubleNotNulable(this Element element, string name, ref Parameter found)
    {
        found = GetInstanceOrTypeParameter(element, name);
        return GetParameterValueAsDoubleNotNullable(found);
    }

    /// <summary>The element's own parameter of the name; null when it has none.</summary>
    public static Parameter GetParameter(Element element, string name)
    {
        return element?.LookupParameter(name);
    }
}
