using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.Geometry.DataClasses
{
    /// <summary>
    /// The outline of a layer made of sheets, on the layer's plane: its outer contour split into
    /// the four sides and the cutouts running in from them, and the closed loops inside it (round
    /// holes, and other holes and openings). Each side and cutout is a chain in the contour's
    /// clockwise order.
    /// </summary>
    public class LayerMainContour
    {
        public List<Curve> AllProfileCurves { get; set; } = new List<Curve>();

        public List<Curve> BottomSideWithoutSidesCutouts { get; set; } = new List<Curve>();

        public List<Curve> TopSideWithoutSidesCutouts { get; set; } = new List<Curve>();

        public List<Curve> LeftSideWithoutSidesCutouts { get; set; } = new List<Curve>();

        public List<Curve> RightSideWithoutSidesCutouts { get; set; } = new List<Curve>();

        public List<List<Curve>> SidesCutouts { get; set; } = new List<List<Curve>>();

        /// <summary>Holes bounded by arcs alone.</summary>
        public List<List<Curve>> RoundLoops { get; set; } = new List<List<Curve>>();

        public List<List<Curve>> OtherClosedLoops { get; set; } = new List<List<Curve>>();

        /// <summary>Open curves cut besides the contour.</summary>
        public List<Curve> AdditionalCurves { get; set; } = new List<Curve>();
    }
}
