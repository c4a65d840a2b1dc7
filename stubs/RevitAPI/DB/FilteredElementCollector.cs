// Stands in for the Revit API: filters the elements of a document.
using System.Collections;

namespace Autodesk.Revit.DB;

public class FilteredElementCollector : IEnumerable<Element>
{
    private IEnumerable<Element> _elements;

    public FilteredElementCollector(Document document)
    {
        _elements = document.Elements;
    }

    public FilteredElementCollector OfClass(Type type)
    {
        _elements = _elements.Where(type.IsInstanceOfType);
        return this;
    }

    public FilteredElementCollector WhereElementIsNotElementType()
    {
        _elements = _elements.Where(e => !(e is ElementType));
        return this;
    }

    public IList<Element> ToElements() => _elements.ToList();

    public IEnumerator<Element> GetEnumerator() => _elements.ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
