using System;
using Autodesk.Revit.DB;
using WelteRex.ElementUtils;
using WelteRex.Geometry.Extensions;

namespace WelteRex.ElementExtentions
{
    /// <summary>
    /// What a framing member or part tells of itself: its role by the words of its "Framing Member
    /// Description", its location line, centre and parameter values.
    /// </summary>
    public static class ElementExtensions
    {
        private const string DescriptionParameter = "Framing Member Description";

        public static bool IsPlateByContains(this Element element)
        {
            return DescriptionContains(element, "Plate");
        }

        public static bool IsTopPlateByContains(this Element element)
        {
            return element.IsPlateByContains() && DescriptionContains(element, "Top");
        }

        /// <summary>Whether the member's "Framing Member Description" holds the word, in any case.</summary>
        public static bool DescriptionContains(this Element element, string word)
        {
            return element != null && ParameterUtilsAc.GetParameterValueInstaceOrTypeAsStringNotNullable(element, DescriptionParameter)
                .IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static LocationCurve GetLocationCurve(this Element element)
        {
            return element.Location as LocationCurve;
        }

        /// <summary>The middle of the box around the element's solids.</summary>
        public static XYZ ComputeCenterBySolids(this Element element)
        {
            var box = element.GetBoundingBox();
            return (box.Min + box.Max) / 2;
        }

        public static ElementId GetParameterValueAsElementId(this Element element, BuiltInParameter parameterId)
        {
            return ParameterUtilsAc.GetInstanceOrTypeParameter(element, parameterId)?.AsElementId() ?? ElementId.InvalidElementId;
        }

        public static int GetParameterValueAsInteger(this Element element, string name, int defaultValue)
        {
            var parameter = ParameterUtilsAc.GetInstanceOrTypeParameter(element, name);
            return parameter?.StorageType == StorageType.Integer ? parameter.AsInteger() : defaultValue;
        }

        /// <summary>The member's sort mark ("FM_SortMark"), from the instance or, with orType, its type; "" when it has none.</summary>
        public static string GetFM_SortMark(this Element element, bool orType)
        {
            return orType
                ? ParameterUtilsAc.GetParameterValueInstaceOrTypeAsStringNotNullable(element, "FM_SortMark")
                : element.LookupParameter("FM_SortMark")?.AsString() ?? "";
        }
    }
}
