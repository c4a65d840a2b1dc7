using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WelteRex.GeometryAnalyzer.Models
{
    /// <summary>
    /// The outline corners of an element in the model: bottom left, top left, top right, bottom
    /// right and the middles of its bottom and top edges.
    /// </summary>
    public class BoundaryPoints
    {
        public XYZ BLP { get; set; }
        public XYZ TLP { get; set; }
        public XYZ TRP { get; set; }
        public XYZ BRP { get; set; }
        public XYZ BCP { get; set; }
        public XYZ TCP { get; set; }

        public List<XYZ> AllPoints => new List<XYZ> { BLP, TLP, TRP, BRP, BCP, TCP };
    }

    /// <summary>
    /// The corners with their coordinates in the frame as well (X, Y, Z from its Left, Bottom and
    /// Back planes, in feet): BottomLeft is BLPbyFrameBP, and so on.
    /// </summary>
    public class BoundaryPointsByFrame : BoundaryPoints
    {
        public XYZ BLPbyFrameBP { get; set; }
        public XYZ BRPbyFrameBP { get; set; }
        public XYZ BCPbyFrameBP { get; set; }
        public XYZ TLPbyFrameBP { get; set; }
        public XYZ TRPbyFrameBP { get; set; }
        public XYZ TCPbyFrameBP { get; set; }

        public XYZ BottomLeft { get => BLPbyFrameBP; set => BLPbyFrameBP = value; }
        public XYZ BottomCenter { get => BCPbyFrameBP; set => BCPbyFrameBP = value; }
        public XYZ BottomRight { get => BRPbyFrameBP; set => BRPbyFrameBP = value; }
        public XYZ TopRight { get => TRPbyFrameBP; set => TRPbyFrameBP = value; }
        public XYZ TopCenter { get => TCPbyFrameBP; set => TCPbyFrameBP = value; }
        public XYZ TopLeft { get => TLPbyFrameBP; set => TLPbyFrameBP = value; }
    }
}
