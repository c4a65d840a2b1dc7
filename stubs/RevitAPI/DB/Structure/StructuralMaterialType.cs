// Stands in for the Revit API: the structural material kinds.
namespace Autodesk.Revit.DB.Structure;

public enum StructuralMaterialType
{
    Undefined,
    Steel,
    Concrete,
    Wood
}
