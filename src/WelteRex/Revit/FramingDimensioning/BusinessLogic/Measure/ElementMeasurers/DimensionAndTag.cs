/*
 * Bundles a Revit Dimension with an IndependentTag so both travel as one result.
 */
using Autodesk.Revit.DB;

namespace WelteRex.Revit.FramingDimensioning.BusinessLogic.Measure.ElementMeasurers
{
    public class DimensionAndTag
    {
        public Dimension Dimension { get; set; }

        public IndependentTag Tag { get; set; }

        /// <summary>
        /// Stores both arguments as given, without checks; either can be replaced later.
        /// </summary>
        public DimensionAndTag(Dimension dimension, IndependentTag tag)
        {
            Dimension = dimension;
            Tag = tag;
        }
    }
}
