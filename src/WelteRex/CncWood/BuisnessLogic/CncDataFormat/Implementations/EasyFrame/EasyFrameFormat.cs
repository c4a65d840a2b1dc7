/*
 * Turns parsed frames into EasyFrame batch data and writes each batch to an XML file.
 * FormatDataForPersistance must run first. For each frame it builds one Job, holding one Bundle
 * with one BuildingComponent, and queues it in JobsForPersistance with a file name. The parts come
 * from framing beams through the beam-as-part provider and from structural-connection family
 * instances through the position calculator. When a frame asks for one file and several jobs are
 * queued, the jobs are regrouped by a split parameter or merged into one. PersistData then
 * serializes every queued batch, either as it is or converted to the Ezx form, and most steps
 * swallow exceptions so a failing frame or part is skipped.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using WelteRex.BimCore.Models.Parameters;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Configuration;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CollectionExtensions;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.ElementUtils;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.GeometryParsers.Cuts;
using WelteRex.Revit.Extentions.Common;
using WelteRex.Revit.Extentions.Utilities;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;
using WelteRex.Utilities;

using Autodesk.Revit.DB;

using EasyFrameEzf.EasyFrameEzf;
using Part = EasyFrameEzf.EasyFrameEzf.Part;

using Ac.Mui;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;

/// <summary>
/// sawType defaults to Easyframe, and only PersistData reads it, to choose the output form.
/// </summary>
public class EasyFrameFormat(DocumentContainer docH, FileNameAndFolderCachedProvider fileNameAndFolderCachedProvider, CncType sawType = CncType.Easyframe) : ICncFormat
{
    private DocumentContainer _docH = docH;
    public DocumentContainer DocH { get => _docH; set => _docH = value; }
    /// <summary>
    /// Each tuple holds the output file name, the batch and the frame whose config supplies the
    /// output folder. FormatDataForPersistance adds to it and never empties it; only the join
    /// methods clear and refill it.
    /// </summary>
    public List<Tuple<string, Batch, IParsedHost>> JobsForPersistance { get; set; } = [];

    /// <summary>
    /// Links each structural-connection part to the family instance it came from. It grows across
    /// calls and is handed whole to the Ezx conversion in PersistData.
    /// </summary>
    private List<EasyFramePartElementWrapper> _structuralElements = [];

    private FileNameAndFolderCachedProvider _fileNameAndFolderCachedProvider = fileNameAndFolderCachedProvider;
    private IBeamAsPartProvider<EasyFramePartWrapper> _beamAsPartProvider = new BeamAsEasyFramePartProvider(docH);
    private ElementPositionCalculator _positionCalculator = ElementPositionCalculator.Create(docH);
    private CncType _sawType = sawType;

    /// <summary>
    /// Returns true when any job is queued, which includes jobs queued by earlier calls because the
    /// list is not reset here.
    /// </summary>
    public bool FormatDataForPersistance(List<IParsedHost> parsedFrames)
    {
        try
        {
            if (!CollectionUtils.IsNullOrEmptyIList(parsedFrames))
            {
                foreach (IParsedHost frame in parsedFrames)
                {
                    // An exception here drops only the current frame; the loop goes on with the
                    // next one.
                    try
                    {
                        var job = new Job();
                        job.JobName = frame.Frame.FrameAnalyzerConfig.MarkingConfig.FrameMarkingRules.GenerateFrameName(frame.Frame.GetHostElement(), "0", _docH);

                        var bundle = new Bundle() { BundleName = frame.Frame.FrameAnalyzerConfig.MarkingConfig.FrameMarkingRules.GenerateMarkName(frame.Frame.GetHostElement(), "0", _docH) };
                        var bundleComponent = new BuildingComponent() { ComponentName = frame.Frame.FrameAnalyzerConfig.MarkingConfig.FrameMarkingRules.GenerateComponentName(frame.Frame.GetHostElement(), "0", _docH) };
                        bundleComponent.Parts = [];
                        foreach (IParsedLayer parsedLayer in frame.ParsedLayers)
                        {
                            // Virtual layers add no parts and no structural connections.
                            if (!parsedLayer.IsVirtualByCompoundLayerStructureInfo && !parsedLayer.IsVirtual)
                            {
                                List<Part> parts = [];

                                if (parsedLayer is ParsedFaramingLayer framing)
                                {
                                    parts = AnalyzeFraming(frame, framing);
                                }
                                // For a combined layer, the parts from its inner framings replace
                                // the empty list. Paneling and CLT layers take the continue, which
                                // also skips their structural-connection elements.
                                if (parsedLayer is ParsedLayerCombined combinedLayer)
                                {
                                    parts = AnalyzeFraming(frame, combinedLayer.Framings);
                                }
                                else if (parsedLayer is ParsedLayerPaneling || parsedLayer is ParsedLayerCLT)
                                {
                                    continue;
                                }

                                // Structural connections are read from the layer's first layer and
                                // appended after the framing parts.
                                if (parsedLayer.FirstLayer().LayerStrucutralConnectionElements.IsNotEmpty())
                                {
                                    List<Part> structuralElementsParts = AnalyzeStructuralConnections(frame, parsedLayer);
                                    if (structuralElementsParts.IsNotEmpty())
                                    {
                                        parts.AddRange(structuralElementsParts);
                                    }
                                }

                                if (!CollectionUtils.IsNullOrEmptyIList(parts))
                                {
                                    bundleComponent.Parts.AddRange(parts);
                                }
                            }
                        }
                        // A frame that yields no parts gets no job and so no file.
                        if (!CollectionUtils.IsNullOrEmptyIList(bundleComponent.Parts))
                        {

                            bundle.BuildingComponents = [bundleComponent];
                            job.Bundles = [bundle];

                            var batch = new Batch();
                            batch.Jobs = [job];

                            string fileName = _fileNameAndFolderCachedProvider.Provide(frame.Frame.FrameAnalyzerConfig).FileNameProvider.GenerateFileName(frame);
                            JobsForPersistance.Add(new Tuple<string, Batch, IParsedHost>(fileName, batch, frame));
                        }
                    }
                    catch (Exception) { }
                }
                // Joining starts if any single frame requests it. It needs at least two queued
                // jobs, because a single job already fills one file.
                if (parsedFrames.Any(x => x.Frame.FrameAnalyzerConfig.ExportConfig.AssemblyStationConfig.JointToOneFile))
                {
                    if (JobsForPersistance.Count > 1)
                    {
                        SplitAndJoinFrames(parsedFrames);
                    }
                }
            }
        }
        catch (Exception) { }
        return JobsForPersistance.Any();
    }

    private List<Part> AnalyzeStructuralConnections(IParsedHost frame, IParsedLayer parsedLayer)
    {
        List<Part> result = [];
        try
        {
            // Only FamilyInstance elements become parts; every other element is ignored.
            foreach (Element element in parsedLayer.FirstLayer().LayerStrucutralConnectionElements)
            {
                if (element is FamilyInstance fi)
                {
                    var part = GeneratePartForStructuralConnection(frame, parsedLayer, fi);
                    if (part != null)
                    {
                        // A wrapper is registered only for parts that pass the checks in
                        // GeneratePartForStructuralConnection.
                        _structuralElements.Add(EasyFramePartElementWrapper.Create(part, fi));
                        result.Add(part);
                    }
                }
            }
            // Structural parts are shifted separately from framing parts, so each group is
            // measured against its own smallest Y.
            if (Core.SawType == CncType.WoodStudio)
            {
                ShiftPlanViewToYZero(result);
            }
        }
        catch (Exception) { }
        return result;
    }
    private Part GeneratePartForStructuralConnection(IParsedHost frame, IParsedLayer parsedLayer, FamilyInstance fi)
    {
        try
        {
            Part result = new Part();
            result = _positionCalculator.Calculate(result, frame, fi);
            // The calculator may return null or a part without plan-view or elevation points; both
            // are discarded as no part.
            if (result == null) return null;
            if (result.PlanviewPoints.IsEmpty() || result.ElevationPoints.IsEmpty()) return null;
            // The unique id is stored in lower case.
            result.PartUniqueId = fi.UniqueId.ToLower();
            result.Material = ParameterUtilsAc.GetParameterInstanceOrTypeValueAsElement(fi, BuiltInParameter.STRUCTURAL_MATERIAL_PARAM)?.Name;
            result.PartTypeName = ParameterUtilsAc.GetParameterValueInstaceOrTypeAsStringNotNullable(fi, "Framing Member Description");
            result.CutMe = false;
            return result;
        }
        catch (Exception) { }
        return null;
    }

    private List<Part> AnalyzeFraming(IParsedHost frame, IParsedFramingLayer layer)
    {
        List<Part> result = [];
        if (layer == null) return result;
        if (layer.ParsedBeams.IsNotEmpty())
        {
            foreach (var beam in layer.ParsedBeams)
            {
                var removeCleanCutsWhitchInterferenceWithTenons = false;
                var removedCuts = false;
                // Clean cuts that clash with tenons are removed from the beam before it is
                // converted; the two flags are not read afterwards.
                CutParsingHelperUtils.RemoveCleanCutsWhitchInterferenceWithTenons(beam, ref removeCleanCutsWhitchInterferenceWithTenons, ref removedCuts);

                var beamAsPart = _beamAsPartProvider.Provide(new BeamAsPartProviderArgs(frame, layer, beam));
                // The provider may return null, and such beams are left out; P is the generated
                // Part.
                if (beamAsPart != null)
                {
                    result.Add(beamAsPart.P);
                }
            }
            if (Core.SawType == CncType.WoodStudio)
            {
                ShiftPlanViewToYZero(result);
            }
        }
        return result;
    }

    /// <summary>
    /// Subtracts the smallest plan-view Y over all parts from every plan-view Y. For example, if
    /// two parts have lowest Y values of 120 and 85, every point moves down by 85, giving 35 and 0.
    /// </summary>
    private void ShiftPlanViewToYZero(List<Part> parts)
    {
        if (parts.IsEmpty()) return;
        var minY = parts.Min(p => p.PlanviewPoints.Min(pvp => pvp.Y));
        parts.ForEach(p => p.PlanviewPoints.ForEach(pvp => pvp.Y -= minY));
    }
    private void SplitAndJoinFrames(List<IParsedHost> parsedFrames)
    {
        try
        {
            // Takes a snapshot of the batch and frame pairs before JobsForPersistance is cleared,
            // because the old file names are replaced.
            List<Tuple<Batch, IParsedHost>> jobsFrames = JobsForPersistance.Select(x => new Tuple<Batch, IParsedHost>(x.Item2, x.Item3)).ToList();

            // The first frame that requests joining supplies the naming rules and the output
            // folder for every merged job.
            IParsedHost frameMeta = parsedFrames.Find(x => x.Frame.FrameAnalyzerConfig.ExportConfig.AssemblyStationConfig.JointToOneFile);

            // Resets the names held by this cached file-name provider before the new group names
            // are generated.
            _fileNameAndFolderCachedProvider.Provide(frameMeta.Frame.FrameAnalyzerConfig).FileNameProvider.ClearNames();

            // If a split parameter is set, jobs are grouped by its value on each host element.
            // Otherwise every job is merged into a single one by JoinFrames.
            if (frameMeta.Frame.FrameAnalyzerConfig.ExportConfig.FileNamingConfigByParams.SplitByParamInfo.P != null)
            {
                var splitParamInfo = frameMeta.Frame.FrameAnalyzerConfig.ExportConfig.FileNamingConfigByParams.SplitByParamInfo;

                JobsForPersistance.Clear();

                // A null parameter value groups under the empty string, so all such frames share
                // one file.
                foreach (IGrouping<string, Tuple<Batch, IParsedHost>> grp in jobsFrames.GroupBy(x => splitParamInfo[x.Item2.Frame.GetHostElement(), false, true, false]?.ToString() ?? ""))
                {
                    List<IParsedHost> groupFrames = [.. grp.Select(x => x.Item2)];
                    // The file name and the job name are both built from the frames in the group
                    // alone.
                    string jobName = _fileNameAndFolderCachedProvider.Provide(frameMeta.Frame.FrameAnalyzerConfig).FileNameProvider.GenerateFileName(groupFrames);

                    var batch = new Batch { Jobs = [] };
                    var job = new Job();
                    job.JobName = GenerateJobName(frameMeta.Frame.FrameAnalyzerConfig.MarkingConfig.FrameMarkingRules.FrameNamingRule, groupFrames);
                    job.Bundles = [];
                    foreach (Tuple<Batch, IParsedHost> t in grp)
                    {
                        foreach (Job j in t.Item1.Jobs)
                        {
                            job.Bundles.AddRange(j.Bundles);
                        }
                    }
                    job.Bundles = JoinBundlesWithSameName(job.Bundles);
                    batch.Jobs.Add(job);
                    // Every group tuple carries frameMeta, so all joined files go to that frame's
                    // folder.
                    JobsForPersistance.Add(new Tuple<string, Batch, IParsedHost>(jobName, batch, frameMeta));
                }
            }
            else
            {
                JoinFrames(parsedFrames);
            }
        }
        catch (Exception) { }
    }

    private void JoinFrames(List<IParsedHost> parsedFrames)
    {
        try
        {
            // Merges the bundles of every queued batch into one job of one batch.
            List<Batch> batches = JobsForPersistance.Select(x => x.Item2).ToList();
            JobsForPersistance.Clear();

            IParsedHost frameMeta = parsedFrames.Find(x => x.Frame.FrameAnalyzerConfig.ExportConfig.AssemblyStationConfig.JointToOneFile);

            // Names are built from all parsed frames, including those that produced no job.
            string jobName = _fileNameAndFolderCachedProvider.Provide(frameMeta.Frame.FrameAnalyzerConfig).FileNameProvider.GenerateFileName(parsedFrames);
            var batch = new Batch { Jobs = [] };
            var job = new Job();
            job.JobName = GenerateJobName(frameMeta.Frame.FrameAnalyzerConfig.MarkingConfig.FrameMarkingRules.FrameNamingRule, parsedFrames);
            job.Bundles = [];
            foreach (Batch frameBatch in batches)
            {
                foreach (Job j in frameBatch.Jobs)
                {
                    job.Bundles.AddRange(j.Bundles);
                }
            }
            job.Bundles = JoinBundlesWithSameName(job.Bundles);
            batch.Jobs.Add(job);
            JobsForPersistance.Add(new Tuple<string, Batch, IParsedHost>(jobName, batch, frameMeta));
        }
        catch (Exception) { }
    }
    /// <summary>
    /// Groups bundles by BundleName in order of first appearance and concatenates their components.
    /// For example, bundles A, B, A become A holding both sets of components, then B. If an
    /// exception occurs, the input list is returned unchanged.
    /// </summary>
    private List<Bundle> JoinBundlesWithSameName(List<Bundle> jobBundles)
    {
        try
        {
            List<Bundle> result = new List<Bundle>();
            foreach (IGrouping<string, Bundle> group in jobBundles.GroupBy(x => x.BundleName))
            {
                var joinedBundle = new Bundle { BundleName = group.Key, BuildingComponents = [] };
                foreach (Bundle bundle in group)
                {
                    joinedBundle.BuildingComponents.AddRange(bundle.BuildingComponents);
                }
                result.Add(joinedBundle);
            }
            return result;
        }
        catch (Exception) { }
        return jobBundles;
    }

    /// <summary>
    /// Uses a separate EasyFrame name provider with an empty extension, so the job name is built
    /// like a file name but carries no extension.
    /// </summary>
    private string GenerateJobName(NamingRuleByParameter nameProvider, List<IParsedHost> frames)
    {
        IFileNameProvider namesProvider = FileNameProviderEasyFrame.Create(_docH, nameProvider);
        namesProvider.FileExtention("");
        return namesProvider.GenerateFileName(frames);
    }
    /// <summary>
    /// Writes every queued batch and returns true if at least one output file exists afterwards.
    /// </summary>
    public bool PersistData()
    {
        bool result = false;
        LoggerByDataTable.Init(false, false, false);
        foreach (Tuple<string, Batch, IParsedHost> jobConfigTuple in JobsForPersistance)
        {
            // FolderCreator supplies the target folder. A blank path skips the job silently, while
            // a path to a missing folder shows a warning and skips it.
            string path = _fileNameAndFolderCachedProvider.Provide(jobConfigTuple.Item3.Frame.FrameAnalyzerConfig).FolderCreator.Create();
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
            {
                // The file name is made valid first, then the length of the full path is checked
                // before writing.
                string fName = FileNameUtils.FixFileNameValid(jobConfigTuple.Item1);
                string finalPath = Path.Combine(path, fName);
                if (InputOutputUtilities.CheckFilePathLength(finalPath, true))
                {
                    switch (_sawType)
                    {
                        case CncType.WoodStudio:
                            {
                                // WoodStudio output converts the batch together with all
                                // structural-element wrappers collected so far, not only those of
                                // this batch.
                                Serializer.SerializeXml(EasyFrameEzx
                                    .EasyFrameEzx
                                    .CreateEzxFromEzfBatch(jobConfigTuple.Item2, _structuralElements), finalPath);
                                break;
                            }
                        case CncType.Easyframe:
                        default:
                            {
                                Serializer.SerializeXml(jobConfigTuple.Item2, finalPath);
                                break;
                            }
                    }
                    // Success is judged by whether the file exists after serialization, and each
                    // written path is logged.
                    if (InputOutputUtilities.FileExists(finalPath))
                    {
                        result = true;
                        LoggerByDataTable.WriteLine(finalPath);
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
            {
                // Hides the progress display, then shows a localized warning that names the
                // missing folder.
                ProgressUtilities.Hide(false);
                System.Windows.Forms.MessageBox.Show(
                    string.Format(Localization.GetString("messageCustomFolderNotFoundRunConfig"), path),
                    Localization.GetString("commandExportToCnc"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        return result;
    }
}
