using Autodesk.Revit.DB;

namespace WelteRex.ElementUtils.MaterialUtils;

public static class MaterialUtils
{
    /// <summary>
    /// The member's structural material (its own or its type's), else the first material it is
    /// made of; null when it has none.
    /// </summary>
    public static Material GetStructuralOrFirstElementMaterial(FamilyInstance member)
    {
        return ParameterUtilsAc.GetParameterInstanceOrTypeValueAsElement(member, BuiltInParameter.STRUCTURAL_MATERIAL_PARAM) as Material
               ?? member.GetMaterialIds(false).Select(member.Document.GetElement).OfType<Material>().FirstOrDefault();
    }
}
