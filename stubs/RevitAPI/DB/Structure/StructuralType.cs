// Stands in for the Revit API: what structural role a family instance plays.
namespace Autodesk.Revit.DB.Structure;

public enum StructuralType
{
    NonStructural,
    Beam,
    Brace,
    Column
}
