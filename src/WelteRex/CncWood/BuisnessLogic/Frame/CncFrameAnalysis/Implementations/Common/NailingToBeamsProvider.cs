using Autodesk.Revit.DB;
using WelteRex.Geometry.Extensions;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using WelteRex.Revit.FramingExtensions4D.Classes.Profile;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.Common
{
    public static class NailingToBeamsProvider
    {
        /// <summary>
        /// The unit vector in the front face, square to the curve, from the edge into the part:
        /// the side of the loop a point a tolerance off the curve's middle falls on decides.
        /// </summary>
        public static XYZ VectorFromPartEdgeToInsidePart(double tolerance, PartProfileModel profileModel, PartEdgeInfo partEdge, Curve curve, PlanarFace frontFace)
        {
            var across = frontFace.FaceNormal.CrossProduct(curve.Direction()).Normalize();
            var middle = (curve.GetEndPoint(0) + curve.GetEndPoint(1)) / 2;
            return profileModel.IsOnPartSide(middle + across * tolerance) ? across : across.Negate();
        }
    }
}
