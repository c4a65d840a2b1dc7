/*
 * Builds CNC nailing curves for a sheathing layer from nailing-line family instances placed on the
 * faces of its parts. Provide checks its arguments and lets NailingData pick the parts and the
 * nailing plane. It then analyses each part and collects the nailing-line instances hosted on it.
 * Each accepted instance becomes a PartNailingSource whose curve is projected onto the nailing
 * plane. CncNailingCalculator turns each part's sources into sorted nailing curves. End nail,
 * spacing and tool index for each curve are then read from its source family element.
 */
using System;
using System.Collections.Generic;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame.Utils;
using WelteRex.CollectionExtensions;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.ElementUtils;
using WelteRex.Geometry.Extensions;
using WelteRex.ElementExtentions;
using WelteRex.Utilities.Extensions;
using Autodesk.Revit.DB;

namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.NailingLines
{
    public class NailingByNailLinesFamily : INailingLinesProvider
    {
        private readonly DocumentContainer _docH;

        public NailingByNailLinesFamily(DocumentContainer docH)
        {
            _docH = docH;
        }

        /// <summary>
        /// Returns null for missing host, layer or config, and for no parts or no lines; a step that
        /// throws is passed on, so that no part's lines go missing unseen.
        /// </summary>
        public NailingLinesProviderResult Provide(NailingLinesProviderArgs item)
        {
            try
            {
                if (item?.Host == null) return null;
                if (item?.Layer == null) return null;
                if (item?.CurrentLayerConfig == null) return null;

                var nailingData = NailingData.InitNailingForSheathing(item);
                if (nailingData == null) return null;

                // Parts are analysed against the NailToPlane normal, while the sources below are
                // created against the negated NailingPlane normal.
                var partInfos = PartsAnalysisInfoBuilder.Create(item.Host.FrameVectors).SetAnalysisNormal(nailingData.NailToPlane.Normal).Build(nailingData.Parts, true);
                if (partInfos.IsEmpty()) return null;
                var partNailingInfos = new List<PartNailingInfo>();
                foreach (var partInfo in partInfos)
                {
                    try
                    {
                        // A part with no accepted nailing lines is skipped, so only parts with at
                        // least one source reach the calculator.
                        var elementsForNailing = FindNailingLinesForPart(partInfo, nailingData);
                        if (elementsForNailing.IsEmpty()) continue;
                        partNailingInfos.Add(new PartNailingInfo(partInfo, elementsForNailing));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                if (partNailingInfos.IsEmpty()) return null;

                var nailCurves = new List<NailingCurve>();

                foreach (var partNailingInfo in partNailingInfos)
                {
                    // Curves of all parts go into one list in part order, with each part's curves
                    // sorted within its own block by the calculator.
                    nailCurves.AddRange(CncNailingCalculator.GetNailingCurvesSorted(partNailingInfo, item.Host.FrameVectors));
                }

                //default params from included elements
                if (nailCurves.IsNotEmpty())
                {
                    foreach (var nailCurve in nailCurves)
                    {
                        // These values replace whatever the calculator set. Spacing, end nail and
                        // tool index therefore come from the family element of each curve, not
                        // from the layer configuration.
                        nailCurve.IsNailingLineByNailingLineFamily = true;
                        nailCurve.AddNailOnEnd = SheathingNailingLinesFromFamilyGenerator.AddEndNail(nailCurve.NailingSource
                            .Element);
                        nailCurve.Spacing =SheathingNailingLinesFromFamilyGenerator.GetSpacing(nailCurve.NailingSource
                            .Element);
                        nailCurve.ToolIndex =SheathingNailingLinesFromFamilyGenerator.GetToolIndex(nailCurve.NailingSource
                            .Element);
                    }
                }

                return new NailingLinesProviderResult() {AppliedCncNailingConfiguration = item.CurrentLayerConfig, NailCurves = nailCurves};
            }
            catch (Exception)
            {
                throw;
            }
        }

        private List<PartNailingSource> FindNailingLinesForPart(PartAnalysisInfo partInfo, NailingData nailingData)
        {
            var nailingSources = new List<PartNailingSource>();
            // Only instances passing IsNailingLineElement are kept. The false flag and the 1e-05
            // tolerance go to the host lookup as they stand.
            var curveElements = partInfo.Part.GetHostedByFaceFamilyInstanceElementsSimple(false, 1e-05)?.FindAll(SheathingNailingLinesFromFamilyGenerator.IsNailingLineElement);
            foreach (var element in curveElements)
            {
                var elementSource = PartNailingSource.Create(element, nailingData.NailingPlane.Normal.Negate(), partInfo,
                    true);
                if (elementSource == null) continue;
                // Drops lines that are hosted on the part but fail the front-face test in
                // CurveBelongsToPart.
                if (!CurveBelongsToPart(partInfo, elementSource.ElementLcCurve)) continue;
                // Each list gets the result of its own Project call rather than sharing one list
                // instance.
                elementSource.NailingCurves = new List<Curve>(){ nailingData.NailingPlane.Project(elementSource.ElementLcCurve)};
                elementSource.NailingCurvesOriginal = new List<Curve>() { nailingData.NailingPlane.Project(elementSource.ElementLcCurve) };
                nailingSources.Add(elementSource);
            }

            return nailingSources;
        }

        private bool CurveBelongsToPart(PartAnalysisInfo partInfo,Curve c)
        {
            if (partInfo?.PartFrontFace == null || c == null) return false;
            // A curve lying wholly on the front face within 0.0001 is accepted at once.
            if (partInfo.PartFrontFace.IsOnFace(c, 0.0001)) return true;
            // Otherwise the part's solid is inflated by 0.1 along the face normal and the curve is
            // clipped by it. The longest clip lying on the front face is taken as the reference
            // piece.
            var solidClips = partInfo.GetInflatedSolid(partInfo.PartFrontFace.FaceNormal, 0.1).ClipBySolid(c);
            var onFace = solidClips.Where(clip => partInfo.PartFrontFace.IsOnFace(clip, 0.0001)).OrderByDescending(clip => clip.ApproximateLength).FirstOrDefault();
            if (onFace == null) return false;
            // The curve belongs to the part only if no clip is strictly longer than that on-face
            // piece. For example, clips of 2.0 on the face and 3.0 off it give false, while 3.0 on
            // the face and 2.0 off it give true.
            foreach (var clip in solidClips)
            {
                if (onFace.ApproximateLength.IsLessAndNotEqual(clip.ApproximateLength))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike FindNailingLinesForPart, this passes true to the host lookup and returns an empty
        /// list when nothing is found. It keeps every created source without the front-face test.
        /// </summary>
        private List<PartNailingSource> FindNailingLinesForPartOldWithCheckForHostByPartId(PartAnalysisInfo partInfo, NailingData nailingData)
        {
            var curveElements = partInfo.Part.GetHostedByFaceFamilyInstanceElementsSimple(true, 1e-05);
            curveElements = curveElements?.FindAll(SheathingNailingLinesFromFamilyGenerator.IsNailingLineElement);
            if (curveElements.IsEmpty()) return new List<PartNailingSource>();
            var nailingSources = new List<PartNailingSource>();
            foreach (var element in curveElements)
            {
                var elementSource = PartNailingSource.Create(element, nailingData.NailingPlane.Normal.Negate(), partInfo,
                    true);
                if (elementSource == null) continue;
                elementSource.NailingCurves = new List<Curve>(){ nailingData.NailingPlane.Project(elementSource.ElementLcCurve)};
                elementSource.NailingCurvesOriginal = new List<Curve>() { nailingData.NailingPlane.Project(elementSource.ElementLcCurve) };
                nailingSources.Add(elementSource);
            }

            return nailingSources;
        }
    }
}
