/*
 * Holds the state of one dimension measurement: a line, the references it spans, a direction and a
 * category. The reference collections start empty, so callers can add to them right away.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.Revit.FramingDimensioning.BusinessLogic.Measure.Enums;

namespace WelteRex.Revit.FramingDimensioning.BusinessLogic.Measure
{
    public class MeasurementBase
    {
        #region Public Properties

        public virtual Line MeasureLine { get; set; }
        public XYZ RealMeasurementDirectionInSlopedStrFraming { get; set; }
        public XYZ PerpendicularToRealMeasurementDirectionInSlopedStrFraming { get; set; }
        public virtual ReferenceArray References { get; set; }
        public virtual Dictionary<string, Reference> DuplicateReferences { get; set; }
        public virtual XYZ Direction { get; set; }
        public bool FlipDimension { get; set; }
        public MeasurementCategory MeasurementCategoryType { get; set; }
        public string Tag { get; set; }

        #endregion

        public MeasurementBase()
        {
            Initialize();
        }

        private void Initialize()
        {
            References = new ReferenceArray();
            DuplicateReferences = new Dictionary<string, Reference>();
            // Direction starts as the zero vector, so it has no usable orientation until a caller
            // assigns one.
            Direction = XYZ.Zero;
        }

        public virtual void MoveTo(XYZ point)
        {
            // Stores the line returned by the geometry MoveTo extension back into MeasureLine.
            MeasureLine = MeasureLine.MoveTo(point);
        }

        public bool IsSlopedStrFraming()
        {
            // Sloped framing is recognised only by its category; the two sloped-direction vectors
            // are not checked here.
            return MeasurementCategoryType == MeasurementCategory.Sloped;
        }
    }
}
