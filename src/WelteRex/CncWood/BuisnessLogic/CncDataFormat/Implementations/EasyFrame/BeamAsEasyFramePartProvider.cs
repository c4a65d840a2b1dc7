/*
 * Turns one analyzed Revit beam inside a parsed frame into an EasyFrame Part for CNC export. It
 * returns null when the beam is classed as Other, when either outline is empty, or when any
 * exception is thrown. Provide classifies the element and fetches the marking rule for that class.
 * It then builds an elevation outline from the beam faces facing the frame's back and front
 * planes, and a plan outline from one face chosen by the saw type. Coordinates and sizes are
 * converted from API units to decimal inches with a rounding argument of 3, then rounded to two
 * decimals.
 */
using Autodesk.Revit.DB;
using WelteRex.Geometry;
using WelteRex.GeometryAnalyzer.Analyzers;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.Revit.Extentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Revit.UnitUtilities;
using WelteRex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using EasyFrameEzf.EasyFrameEzf;

using WelteRex.CncWood.Utils;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementUtils;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;
using WelteRex.ElementExtentions;
using WelteRex.Geometry.Extensions;
using WelteRex.Geometry.Comparers;
using WelteRex.CollectionExtensions;


namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame
{
    public class BeamAsEasyFramePartProvider : IBeamAsPartProvider<EasyFramePartWrapper>
    {
        /// <summary>
        /// Supplies the project document used by every unit conversion, is passed to the marking
        /// rule's name generators, and its Doc is handed to the contour search.
        /// </summary>
        DocumentContainer _docH;

        public BeamAsEasyFramePartProvider(DocumentContainer docH)
        {
            _docH = docH;
        }

        /// <summary>
        /// Fills the geometry first and the naming and size fields afterwards, so a beam without
        /// usable faces costs no marking-rule work beyond the type lookup.
        /// </summary>
        public EasyFramePartWrapper Provide(BeamAsPartProviderArgs item)
        {
            try
            {
                IParsedHost frame = item.Frame;
                IParsedBeamWithCuts analyzedBeam = item.Beam;


                // The element class selects the marking rule below; elements classed as Other are
                // never exported.
                CNCElementType type = HelperUtils.DefineCncElementType(analyzedBeam.ParsedBeam.E, null);
                if (type == CNCElementType.Other)
                    return null;

                Element beamElement = analyzedBeam.ParsedBeam.E;


                FrameAnalyzerConfiguration config = frame.Frame.FrameAnalyzerConfig;
                CNCMarkingRule markingConfigItem = config.MarkingConfig.GetMarkingConfigForElementType(type);

                var part = new EasyFrameEzf.EasyFrameEzf.Part();

                part.ElevationPoints = CalculateElevationViewPointsForPart(frame, analyzedBeam);

                // The shared saw setting decides the plan side: for HS9x_G3 the bottom face is
                // traced and Y is measured from the front plane, otherwise the top face is traced
                // and Y is measured from the back plane.
                if (Core.SawType == WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses.CncType.HS9x_G3)
                {
                    part.PlanviewPoints = CalculateBottomViewPointsForPart(frame, analyzedBeam);
                }
                else
                {
                    part.PlanviewPoints = CalculateTopViewPointsForPart(frame, analyzedBeam);
                }

                // An empty outline on either view means no part is produced; a face with more than
                // one outside loop also ends up here, because it yields no corner points.
                if (part.ElevationPoints.IsNullOrEmptyIList() || part.PlanviewPoints.IsNullOrEmptyIList())
                { return null; }

                part.PartUniqueId = beamElement.UniqueId.ToLower();
                part.Material = markingConfigItem.GenerateMaterialName(beamElement, "0", _docH);
                part.PartTypeName = markingConfigItem.GenerateMemberTypeName(beamElement, "0", _docH)?.Replace(" ", "");
                // The member type id name from the marking rule is mapped to a fixed integer code;
                // an unmatched or null name gives 0.
                part.FamilyTypeId = DefineFamilyTypeId(markingConfigItem.GenerateMemberTypeIdName(beamElement, "0", _docH));
                part.PartId = markingConfigItem.GenerateMarkLabelName(beamElement, "",_docH);

                // Parts are flagged for cutting unless the export is configured for marking only.
                part.CutMe = !config.ExportConfig.FrameElementsConfig.OnlyMarking;
                part.BundleLayer = 0;

                // Sub-assembly and sheathing fields are set explicitly to null or zero, as this
                // provider only writes single beams.
                part.SpecialInstructions = null;
                part.SubAssemblyName = null;
                part.SubAssemblyInnerWidth = 0;
                part.SubAssemblyStartX = 0;
                part.SubAssemblyEndX = 0;
                part.SheathingOffsetLeft = 0;
                part.SheathingOffsetRight = 0;
                // Thickness comes from the beam's B size and Width from its D size; with Revit's
                // internal feet, an API value of 0.125 becomes 1.5 inches.
                part.Thickness = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(BeamUtils.GetB(beamElement), _docH.CurrentProjectDocument, 3), 2);


                part.Width = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(BeamUtils.GetBeamD(beamElement), _docH.CurrentProjectDocument, 3), 2);

                //if true parameter are hard, maybe try to work with solid bb, sometime true parameter is "0"
                part.BuildingComponentDepth = beamElement.GetParameterValueInstaceOrTypeDoubleNotNulable("#d");
                // BuildingComponentDepth first holds the raw "#d" value and is then overwritten
                // with its converted, rounded form.
                part.BuildingComponentDepth = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(part.BuildingComponentDepth, _docH.CurrentProjectDocument, 3), 2);                
                // hTrue is filled only when a parameter is actually found, so it is used to tell a
                // missing parameter from a zero value.
                Parameter hTrue = null;
                var distance = beamElement.GetParameterValueInstaceOrTypeDoubleNotNulable("#d_true", ref hTrue);
                if (hTrue == null)
                {
                    // "d_true" is tried only when "#d_true" is absent on both instance and type.
                    distance = beamElement.GetParameterValueInstaceOrTypeDoubleNotNulable("d_true", ref hTrue);
                }
                // ComponentHeight is left at the Part's default when neither parameter exists.
                if (hTrue != null)
                {
                    part.ComponentHeight = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(distance, _docH.CurrentProjectDocument, 3), 2);
                }

                // Length is the solid-based length of the parsed beam, not a parameter value.
                part.ComponentLength = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(analyzedBeam.ParsedBeam.L_by_Solids, _docH.CurrentProjectDocument, 3), 2);

                // The wrapper keeps the original arguments beside the part, so callers can trace
                // the part back to its frame and beam.
                return new EasyFramePartWrapper(part, item);
            }
            catch (Exception)
            {
            }
            // Reached only after an exception, so a failed beam and a skipped beam look the same
            // to the caller.
            return null;
        }


        /// <summary>
        /// Traces the face nearest to the frame's top normal; X is the distance to the left plane
        /// and Y the distance to the back plane, with the extra arguments that the inline comment
        /// marks as mirrored.
        /// </summary>
        private List<PlotPoint> CalculateTopViewPointsForPart(IParsedHost parsedHost, IParsedBeamWithCuts analyzedBeam)
        {
            List<XYZ> contourPoints = GetContourPointsOfParticularBeamFace(analyzedBeam, parsedHost.BP.Top.Normal);



            List<PlotPoint> plotAnalyzedBeam = new List<PlotPoint>();
            foreach (XYZ pnt in contourPoints)
            {
                PlotPoint plotPnt = new PlotPoint();

                plotPnt.X = pnt.DistanceTo(parsedHost.BP.Left, true, 1);
                plotPnt.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.X, _docH.CurrentProjectDocument, 3), 2);

                plotPnt.Y = pnt.DistanceTo(parsedHost.BP.Back, true, -1, 1); // mirrowed
                plotPnt.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.Y, _docH.CurrentProjectDocument, 3), 2);

                plotAnalyzedBeam.Add(plotPnt);
            }

            return plotAnalyzedBeam;
        }

        /// <summary>
        /// Same as the top view, but traces the face nearest the bottom normal and measures Y from
        /// the front plane.
        /// </summary>
        private List<PlotPoint> CalculateBottomViewPointsForPart(IParsedHost parsedHost, IParsedBeamWithCuts analyzedBeam)
        {
            List<XYZ> contourPoints = GetContourPointsOfParticularBeamFace(analyzedBeam, parsedHost.BP.Bottom.Normal);


            List<PlotPoint> plotAnalyzedBeam = new List<PlotPoint>();
            foreach (XYZ pnt in contourPoints)
            {
                PlotPoint plotPnt = new PlotPoint();

                plotPnt.X = pnt.DistanceTo(parsedHost.BP.Left, true, 1);
                plotPnt.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.X, _docH.CurrentProjectDocument, 3), 2);

                plotPnt.Y = pnt.DistanceTo(parsedHost.BP.Front, true, -1, 1); // mirrowed
                plotPnt.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.Y, _docH.CurrentProjectDocument, 3), 2);

                plotAnalyzedBeam.Add(plotPnt);
            }

            return plotAnalyzedBeam;
        }


        /// <summary>
        /// Collects edges of the beam faces whose normals equal the frame's back and front normals,
        /// removes redundant and split lines, and projects everything onto the frame's back plane.
        /// It then walks a closed contour from the outer start curve chosen by the beam's own base
        /// planes, merging within 0.001 and ignoring opposite-direction curves. Connected parallel
        /// curves are finally joined, so a straight edge made of several segments gives one corner.
        /// </summary>
        private List<PlotPoint> CalculateElevationViewPointsForPart(IParsedHost parsedHost, IParsedBeamWithCuts analyzedBeam)
        {
            //if there are openings in the element then element has more than 1 loop FRONT and BACK side face

            Face beamBackFace = analyzedBeam.ParsedBeam.Faces.Find(face => face.F is PlanarFace pFace && pFace.GetNormal().AreEqual(parsedHost.BP.Back.Normal))?.F;
            Face beamFrontFace = analyzedBeam.ParsedBeam.Faces.Find(face => face.F is PlanarFace pFace && pFace.GetNormal().AreEqual(parsedHost.BP.Front.Normal))?.F;

            //merge front and back curves to one list
            List<Curve> beamProjectionCurves = new List<Curve>();

            var curvesOfProjection = beamBackFace.GetEdgesAsCurves()?.ToList();
            if (curvesOfProjection.IsNotEmpty())
            {
                beamProjectionCurves.AddRange(curvesOfProjection);
            }

            curvesOfProjection = beamFrontFace.GetEdgesAsCurves()?.ToList();
            if (curvesOfProjection.IsNotEmpty())
            {
                beamProjectionCurves.AddRange(curvesOfProjection);
            }

            //remove redundancies
            beamProjectionCurves = beamProjectionCurves.ConnectAndRemoveRedundantLines();

            //define critical point, take crest (vyzluzina) point
            //rebuild projections on base plane
            Curve onBasePlaneOuterLoopFace = parsedHost.BP.Back.Project(analyzedBeam.ParsedBeam.BP.FindOuterCurveByPriority(beamProjectionCurves));
            // Both the start curve and all candidate curves must lie in the same plane before the
            // loop search, which matches curves within that plane's normal.
            beamProjectionCurves = parsedHost.BP.Back.Project(beamProjectionCurves);            

            //block identic adjacent lines that have no openings inbetween            
            var projections = CurvesAnalyzer.FindContourLoop(startCurve: onBasePlaneOuterLoopFace,
                                                             allCurves: beamProjectionCurves,
                                                             allCurvesPlaneNormal: parsedHost.BP.Back.Normal,
                                                             ignoreCurvesOppositeDirection: true,
                                                             maxMergeDistance: 0.001,
                                                             docMain: _docH.Doc).ConnectConnectedParallelCurves();



            List<PlotPoint> plotAnalyzedBeam = new List<PlotPoint>();
            foreach (Curve proj in projections)
            {
                // Each curve's start point is one corner of the closed loop, so a rectangular beam
                // of four curves gives four points without duplicates.
                XYZ pnt = proj.GetEndPoint(0);

                PlotPoint plotPnt = new PlotPoint();

                plotPnt.X = pnt.DistanceTo(parsedHost.BP.Left, true, 1);
                plotPnt.X = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.X, _docH.CurrentProjectDocument, 3), 2);

                // Elevation Y is measured from the frame's bottom plane, unlike the plan views.
                plotPnt.Y = pnt.DistanceTo(parsedHost.BP.Bottom, true, 1);
                plotPnt.Y = Math.Round(MyUnit.ConvertToDecimalInchesFromApiWithRoundingSpecified(plotPnt.Y, _docH.CurrentProjectDocument, 3), 2);

                plotAnalyzedBeam.Add(plotPnt);
            }

            return plotAnalyzedBeam;
        }

        /// <summary>
        /// Only faces with at least one outside loop are considered. The face with the smallest
        /// angle to the desired normal sets the target direction, and all faces sharing that normal
        /// are sorted by plane origin with the direction comparer. The last one in that order is
        /// traced, which settles cases such as two parallel top faces left by a cut.
        /// </summary>
        private List<XYZ> GetContourPointsOfParticularBeamFace(IParsedBeamWithCuts analyzedBeam, XYZ desiredNormal)
        {
            //filter faces that don't have loops. When element is window or door buck with holes of them, the faces with holes are not considered                    
            var outsideLoopExistingFaces = analyzedBeam.ParsedBeam.Faces.Where(f => f.F.GetOutsideLoops().ToList().IsNotNullOrEmptyIList()).ToList();


            var closestFaceToDesired = outsideLoopExistingFaces.FirstOrDefault();
            // The first face seeds the search, and the strict comparison below keeps the earliest
            // face when angles tie.
            double closestAngle = closestFaceToDesired == null ? double.MaxValue : AngleUtils.GetAngle(desiredNormal, closestFaceToDesired.N, Math.PI);

            foreach (var face in outsideLoopExistingFaces)
            {
                double faceAngle = AngleUtils.GetAngle(desiredNormal, face.N, Math.PI);
                if (faceAngle < closestAngle)
                {
                    closestAngle = faceAngle;
                    closestFaceToDesired = face;
                }
            }

            XYZ_ByDirectionComparer comparer = new XYZ_ByDirectionComparer(desiredNormal, false);
            var facesWithRightNormal = outsideLoopExistingFaces.Where(f => VectorUtils.IsVectorsEqual(f.N, closestFaceToDesired.N)).OrderBy(x => x.F.GetPlane().Origin, comparer).ToList();
            var theFace = facesWithRightNormal.Last();
            return ExtractCornerPointsFromFaceOuterLoop(theFace.F);
        }

        /// <summary>
        /// Returns points only for a face with exactly one outside loop; no face or two or more
        /// loops give an empty list, which makes Provide return null.
        /// </summary>
        private List<XYZ> ExtractCornerPointsFromFaceOuterLoop(Face face)
        {
            if (face == null)
                return new List<XYZ>();

            IEnumerable<CurveLoop> curveLoops = face.GetOutsideLoops();
            List<XYZ> output = new List<XYZ>();
            if (curveLoops.Count() == 1)
            {
                output = curveLoops.First().Select(e => e.EndPoint(0)).ToList();
                // Reversing flips the loop's winding; the points themselves are unchanged.
                output.Reverse();
            }
            return output;
        }


        /// <summary>
        /// Normalizes the name by trimming, removing spaces and hyphens and lowercasing, so "Top
        /// Plate" maps to 4 and "King-Stud" to 9. A null name throws in Trim and is caught,
        /// returning 0, the same code as roughopening.
        /// </summary>
        private int DefineFamilyTypeId(string memeberTypeName)
        {
            try
            {
                string name = memeberTypeName.Trim().Replace(" ", "").Replace("-", "").ToLower();

                switch (name)
                {
                    case "roughopening": return 0;
                    case "attachedwall": return 1;
                    case "header": return 2;
                    case "verytopplate": return 3;
                    case "topplate": return 4;
                    case "criticalstud": return 5;
                    case "stud": return 6;
                    case "flatstud": return 7;
                    case "trimmer": return 8;
                    case "kingstud": return 9;
                    case "windowsill": return 10;
                    case "sillcripple": return 11;
                    case "junction": return 12;
                    case "bottomplate": return 13;
                    case "subassembly": return 14;
                    case "sheet": return 15;
                    case "panel": return 16;
                    case "clt": return 17; // custom, mass timber CLT wall panel
                    case "headercripple": return 18;// custom
                    case "nog": return 19;// custom
                }
            }
            catch (Exception)
            {
            }
            // Unmatched names fall through to 0, so they cannot be distinguished from
            // roughopening.
            return 0;
        }
    }
}
