// Stands in for the Revit API: the elements the user has selected.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection;

public class Selection
{
    private List<ElementId> _elementIds = new List<ElementId>();

    public ICollection<ElementId> GetElementIds() => _elementIds.ToList();

    public void SetElementIds(ICollection<ElementId> elementIds) => _elementIds = elementIds.ToList();
}
