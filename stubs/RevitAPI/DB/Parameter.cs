// Stands in for the Revit API: element parameters. Lengths are in feet, angles in radians.
using System.Globalization;

namespace Autodesk.Revit.DB;

public enum StorageType
{
    None,
    Integer,
    Double,
    String,
    ElementId
}

public enum BuiltInParameter
{
    INVALID,
    ALL_MODEL_MARK,
    STRUCTURAL_MATERIAL_PARAM,
    DPART_EXCLUDED,
    DPART_LAYER_INDEX
}

public class Definition
{
    internal Definition(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

public class Parameter
{
    /// <summary>The name each built-in parameter goes by on an element.</summary>
    internal static readonly Dictionary<BuiltInParameter, string> BuiltInNames = new Dictionary<BuiltInParameter, string>
    {
        [BuiltInParameter.ALL_MODEL_MARK] = "Mark",
        [BuiltInParameter.STRUCTURAL_MATERIAL_PARAM] = "Structural Material",
        [BuiltInParameter.DPART_EXCLUDED] = "Excluded",
        [BuiltInParameter.DPART_LAYER_INDEX] = "Layer Index"
    };

    private readonly object _value;

    /// <summary>
    /// A parameter of the element named; its storage follows the value: text, a number, a whole
    /// number (or yes/no) or an element id. A shared parameter has a GUID.
    /// </summary>
    public Parameter(Element element, string name, object value, Guid guid = default)
    {
        Element = element;
        Definition = new Definition(name);
        GUID = guid;
        _value = value is bool flag ? (flag ? 1 : 0) : value;
        StorageType = _value switch
        {
            string => StorageType.String,
            double or float => StorageType.Double,
            int or long => StorageType.Integer,
            ElementId => StorageType.ElementId,
            _ => StorageType.None
        };
        element.Parameters.Add(this);
    }

    public Element Element { get; }
    public Definition Definition { get; }
    public StorageType StorageType { get; }
    public bool IsShared => GUID != Guid.Empty;
    public Guid GUID { get; }

    public string AsString() => _value as string;
    public double AsDouble() => StorageType == StorageType.Double ? Convert.ToDouble(_value) : 0;
    public int AsInteger() => StorageType == StorageType.Integer ? Convert.ToInt32(_value) : 0;
    public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;

    public string AsValueString()
    {
        switch (StorageType)
        {
            case StorageType.ElementId:
                return Element.Document.GetElement(AsElementId())?.Name;
            case StorageType.Double:
                return AsDouble().ToString(CultureInfo.InvariantCulture);
            default:
                return _value == null ? null : Convert.ToString(_value, CultureInfo.InvariantCulture);
        }
    }
}
