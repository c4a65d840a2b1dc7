using Autodesk.Revit.DB;
using WelteRex.ElementUtils;

namespace WelteRex.Common.Filtering.Implementations;

/// <summary>
/// Picks the elements whose parameter (of the instance, else of its type) reads as the value.
/// </summary>
public class ParameterValueFilter : IFilter<Element>
{
    private readonly string _parameterName;
    private readonly string _value;

    public ParameterValueFilter(string parameterName, string value)
    {
        _parameterName = parameterName;
        _value = value;
    }

    public bool Belongs(Element item)
    {
        return _value != null && ParameterUtilsAc.GetParameterValueString(item, _parameterName) == _value;
    }
}
