using Autodesk.Revit.DB;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils;

namespace WelteRex.CncWood.Utils
{
    public static class TotalFrameHelperUtils
    {
        /// <summary>A stud by its description, or a member whose description is empty; false for no member.</summary>
        public static bool IsStudByContainsOrEmptyUsage(Element element)
        {
            return element != null
                   && (string.IsNullOrWhiteSpace(ParameterUtilsAc.GetParameterValueInstaceOrTypeAsStringNotNullable(element, "Framing Member Description"))
                       || element.DescriptionContains("Stud"));
        }
    }
}
