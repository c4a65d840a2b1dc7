using Autodesk.Revit.DB;

namespace WelteRex.BimCore.Models.Parameters;

/// <summary>
/// A chosen parameter, named by its uid: the shared parameter's GUID or the parameter's name.
/// </summary>
public class ParameterInfo
{
    public ParameterInfo(string uid)
    {
        P = string.IsNullOrEmpty(uid) ? null : uid;
    }

    /// <summary>The parameter's uid; null when no parameter is chosen.</summary>
    public object P { get; }

    /// <summary>
    /// The parameter's value on the element (or on its type): its text as shown when
    /// asValueString, else the stored value; null when the parameter is not there.
    /// </summary>
    public object this[Element element, bool fromType, bool asValueString, bool typeFallback]
    {
        get
        {
            var parameter = GetParameter(element, fromType, typeFallback);
            if (parameter == null)
            {
                return null;
            }

            if (asValueString)
            {
                return parameter.AsValueString();
            }

            switch (parameter.StorageType)
            {
                case StorageType.String:
                    return parameter.AsString();
                case StorageType.Double:
                    return parameter.AsDouble();
                case StorageType.Integer:
                    return parameter.AsInteger();
                case StorageType.ElementId:
                    return parameter.AsElementId();
                default:
                    return null;
            }
        }
    }

    public Parameter GetParameter(Element element, bool fromType, bool typeFallback)
    {
        if (P == null || element == null)
        {
            return null;
        }

        var type = element.Document?.GetElement(element.GetTypeId());
        var parameter = Find(fromType ? type : element);
        return parameter == null && typeFallback && !fromType ? Find(type) : parameter;
    }

    private Parameter Find(Element element)
    {
        if (element == null)
        {
            return null;
        }

        var uid = (string) P;
        return Guid.TryParse(uid, out var guid) ? element.get_Parameter(guid) : element.LookupParameter(uid);
    }
}
