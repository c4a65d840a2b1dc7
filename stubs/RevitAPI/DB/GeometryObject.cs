// Stands in for the Revit API: the base of geometry objects.
namespace Autodesk.Revit.DB;

public abstract class GeometryObject
{
}
