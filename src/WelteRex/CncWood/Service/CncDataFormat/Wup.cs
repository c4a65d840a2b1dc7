using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementExtentions;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.ValueObjects;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// One element (frame) as a WUP machine takes it: its size (lx along, ly up, in feet) and its
    /// layers, exterior first.
    /// </summary>
    public class Wup
    {
        public Wup(DocumentContainer docH, IParsedHost parsedHost)
        {
            DocH = docH;
            ParsedHost = parsedHost;
            BP = parsedHost.BP;
            lx = BP.Left.Origin.DistanceTo(BP.Right, false, 1);
            ly = BP.Bottom.Origin.DistanceTo(BP.Top, false, 1);
        }

        public DocumentContainer DocH { get; }

        public IParsedHost ParsedHost { get; }

        public BoundingPlanes BP { get; }

        public double lx { get; }

        public double ly { get; }

        public List<HostLayer> FrameLayers { get; } = new();

        /// <summary>
        /// The reference side of a part's face at the position, and the planes its lx and ly are
        /// measured from: lx from the part's end towards the frame's left and bottom, ly from the
        /// lower side next to the face (for an end, from its bottom and back sides). The frame's
        /// planes, when given, stand for its axes. -1 (both planes null) for a position the part
        /// has no face at.
        /// </summary>
        public static int DefineReferenceSide(BoundingPlanes frameBP, FrameVectors frameVectors, CutPosition position, BoundingPlanes partBP, out Plane lxPlane, out Plane lyPlane)
        {
            lxPlane = null;
            lyPlane = null;
            if (partBP?.GetBoundingPlaneByPosition(position) == null)
            {
                return -1;
            }

            XYZ towardsLeft = frameBP?.Left.Normal ?? frameVectors.LeftToRight.Negate();
            XYZ towardsBottom = frameBP?.Bottom.Normal ?? frameVectors.BottomToTop.Negate();
            switch (position)
            {
                case CutPosition.END1:
                case CutPosition.END2:
                    lxPlane = partBP.Bottom;
                    lyPlane = partBP.Back;
                    return position == CutPosition.END1 ? WUPReferenceType.BackLeft : WUPReferenceType.BackRight;
                default:
                    lxPlane = new[] { partBP.Left, partBP.Right }.OrderByDescending(p => p.Normal.DotProduct(towardsLeft + towardsBottom)).First();
                    Plane other = null;
                    partBP.GetCrossMessPlanes(position, ref lyPlane, ref other);
                    return (int)position;
            }
        }
    }
}
