using Autodesk.Revit.DB;
using WelteRex.CommonControls.UI.ItemsSelection;

namespace WelteRex.BimCore.Models.Parameters;

/// <summary>
/// A parameter offered for choice: its uid (the shared GUID, else its name) and its name.
/// </summary>
public class ParameterDescriptor
{
    public ParameterDescriptor(string uid, string name)
    {
        Uid = uid;
        Name = name;
    }

    public string Uid { get; }

    public string Name { get; }

    /// <summary>
    /// The distinct parameters of the document's elements of the class (all elements when none is
    /// given; not their types), by name.
    /// </summary>
    public static List<ParameterDescriptor> Collect(Document doc, Type ofClass = null)
    {
        var elements = new FilteredElementCollector(doc).WhereElementIsNotElementType();
        return Collect(ofClass == null ? elements : elements.OfClass(ofClass));
    }

    /// <summary>The distinct parameters of the elements, by name.</summary>
    public static List<ParameterDescriptor> Collect(IEnumerable<Element> elements)
    {
        return elements.SelectMany(e => e.Parameters.Cast<Parameter>())
                       .Select(p => new ParameterDescriptor(p.IsShared ? p.GUID.ToString() : p.Definition.Name, p.Definition.Name))
                       .GroupBy(d => d.Uid)
                       .Select(g => g.First())
                       .OrderBy(d => d.Name)
                       .ToList();
    }

    /// <summary>
    /// The parameters to choose from with the chosen uids selected in their order. A chosen uid
    /// the parameters lack is kept as an item of its own, so saving the selection keeps it.
    /// </summary>
    public static SelectionViewModel<ParameterDescriptor> CreateSelection(List<ParameterDescriptor> parameters, IEnumerable<string> selectedUids)
    {
        var chosen = selectedUids.Where(u => !string.IsNullOrEmpty(u)).ToList();
        var items = parameters.Concat(chosen.Where(u => parameters.All(p => p.Uid != u)).Select(u => new ParameterDescriptor(u, u)))
                              .Select(p => new SelectionItem<ParameterDescriptor>(p.Name, p))
                              .ToList();
        var selection = new SelectionViewModel<ParameterDescriptor>(items);
        selection.SelectedItems.AddRange(chosen.Select(u => items.First(i => i.Value.Uid == u)));
        selection.SelectedItem = selection.SelectedItems.FirstOrDefault();
        return selection;
    }
}
