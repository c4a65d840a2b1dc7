using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

namespace WelteRex.CncWood.Utils
{
    public static class HelperUtils
    {
        /// <summary>
        /// A framing member's kind from its structural role (the one given, else the instance's
        /// own): columns are studs, beams plates when their description says so and studs
        /// otherwise (blockings, headers), braces braces. Anything else is Other; no element is
        /// NotDefined.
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
                    return element.IsPlateByContains() ? CNCElementType.Plate : CNCElementType.Stud;
                case StructuralType.Brace:
                    return CNCElementType.Brace;
                default:
                    return CNCElementType.Other;
            }
        }

        /// <summary>Feet to millimetres, rounded to the digits given.</summary>
        public static double ConvertToMillimetersWithRounding(this double feet, int rounding)
        {
            return Math.Round(feet * 304.8, rounding);
        }

        /// <summary>Radians to degrees, rounded to the digits given.</summary>
        public static double ConvertToDecimalDegreesWithRounding(this double radians, int rounding)
        {
            return Math.Round(radians * 180 / Math.PI, rounding);
        }

        /// <summary>
        /// A framing member's WUP type from its kind and its run in the frame: secondary framing
        /// gives nailers, plates bottom or top plates by their description, anything else studs;
        /// vertical or horizontal by its location line, swapped when the frame is exported turned
        /// by 90 degrees.
        /// </summary>
        public static ComponentType DefineFinalComponentType(IParsedBeam beam, CNCElementType typeByConfig, ConfigurationType configurationType, FrameVectors frameVectors, bool rotated90Clockwise)
        {
            bool vertical = Math.Abs(beam.LoctionLineDirection().DotProduct(frameVectors.BottomToTop)) > Math.Abs(beam.LoctionLineDirection().DotProduct(frameVectors.LeftToRight));
            if (rotated90Clockwise)
            {
                vertical = !vertical;
            }

            if (configurationType == ConfigurationType.SECONDARYFRAMING)
            {
                return vertical ? ComponentType.VerticalNailer : ComponentType.HorizontalNailer;
            }

            if (typeByConfig == CNCElementType.Plate && !vertical)
            {
                return beam.E.IsTopPlateByContains() ? ComponentType.TopPlate : ComponentType.BottomPlate;
            }

            return vertical ? ComponentType.VerticalStud : ComponentType.HorizontalStud;
        }
    }
}
