using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using WelteRex.ElementUtils.StorageClasses;

namespace WelteRex.CncWood.Utils
{
    public static class HelperUtils
    {
        /// <summary>
        /// A framing member's kind from its structural role (the one given, else the instance's
        /// own): columns are studs, beams plates and braces braces. Anything else is Other; no
        /// element is NotDefined.
        /// </summary>
        public static CNCElementType DefineCncElementType(Element element, StructuralType? structuralType = null)
        {
            if (element == null)
            {
                return CNCElementType.NotDefined;
            }

            switch (structuralType ?? (element as FamilyInstance)?.StructuralType)
            {
                case StructuralType.Column:
                    return CNCElementType.Stud;
                case StructuralType.Beam:
                    return CNCElementType.Plate;
                case StructuralType.Brace:
                    return CNCElementType.Brace;
                default:
                    return CNCElementType.Other;
            }
        }
    }
}
