// Stands in for the Revit API: a set of elements, as handed to a command.
namespace Autodesk.Revit.DB;

public class ElementSet
{
}
