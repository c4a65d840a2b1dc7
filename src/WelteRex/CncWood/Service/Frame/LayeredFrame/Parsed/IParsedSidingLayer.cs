using System.Collections.Generic;
using System.Linq;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Geometry.DataClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    /// <summary>
    /// A finish layer of boards (siding) laid over the frame, cut along the outline the boards
    /// cover (its ProfileContour) and along its openings.
    /// </summary>
    public interface IParsedSidingLayer : IParsedFramingLayer
    {
        /// <summary>How the frame's configuration cuts sidings.</summary>
        SidingTrimmingSettings SidingTrimming { get; }

        /// <summary>The outline the boards cover, split into its sides.</summary>
        IEnumerable<ProfileCurveModel> GetSidingsTrimWithOffsetProfiles();

        /// <summary>The openings left between the boards, each split into its sides.</summary>
        List<List<ProfileCurveModel>> GetOffsettedOpeningsProfiles();
    }

    public class ParsedSidingLayer : ParsedFaramingLayer, IParsedSidingLayer
    {
        private readonly FrameVectors _fv;

        public ParsedSidingLayer(List<CompoundStructureLayerInfo> layers, List<IParsedBeamWithCuts> parsedBeams, FrameVectors fv)
            : base(layers, parsedBeams)
        {
            _fv = fv;
        }

        public SidingTrimmingSettings SidingTrimming { get; }

        public IEnumerable<ProfileCurveModel> GetSidingsTrimWithOffsetProfiles()
        {
            var model = ProfileContour == null ? null : ProfileCurveUtils.GetProfileCurveModel(ProfileContour.AllProfileCurves, _fv.LeftToRight, _fv.BottomToTop, true);
            return model == null ? [] : [model];
        }

        public List<List<ProfileCurveModel>> GetOffsettedOpeningsProfiles()
        {
            return (ProfileContour?.OtherClosedLoops ?? [])
                .Select(loop => ProfileCurveUtils.GetProfileCurveModel(loop, _fv.LeftToRight, _fv.BottomToTop, true))
                .Where(m => m != null)
                .Select(m => new List<ProfileCurveModel> { m })
                .ToList();
        }
    }
}
