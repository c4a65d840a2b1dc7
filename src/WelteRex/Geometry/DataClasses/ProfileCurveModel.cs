using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.DataClasses
{
    /// <summary>
    /// A closed loop split into its sides as a frame sees it, each side's curves in the loop's
    /// order.
    /// </summary>
    public class ProfileCurveModel
    {
        public List<Curve> AllCurves { get; set; } = new List<Curve>();

        public List<Curve> LeftSideCurves { get; set; } = new List<Curve>();

        public List<Curve> RightSideCurves { get; set; } = new List<Curve>();

        public List<Curve> TopCurves { get; set; } = new List<Curve>();

        public List<Curve> BottomCurves { get; set; } = new List<Curve>();
    }
}
