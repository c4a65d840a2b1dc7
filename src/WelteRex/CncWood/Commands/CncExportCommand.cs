using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Interfaces;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Configuration;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;
using WelteRex.Utilities;

namespace WelteRex.CncWood.Commands
{
    /// <summary>
    /// Exports the selected hosts (when nothing is selected, every host framing members are placed
    /// in) as frames for the machine exported for, with the default export configuration; the
    /// message lists the files written.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class CncExportCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiDocument = commandData.Application.ActiveUIDocument;
            var docH = new DocumentContainer(uiDocument.Document);
            var format = CreateFormat(docH);
            if (format == null)
            {
                message = $"The CNC export does not support the machine {Core.SawType}.";
                return Result.Failed;
            }

            var repository = new ExportConfigRepository(ExportConfigRepository.GetPath());
            var exportConfig = ExportConfiguration.ManageConfigBySaw(
                repository.GetDefaultConfig()?.Item ?? repository.Configurations.FirstOrDefault() ?? new ExportConfiguration());
            exportConfig.DocH = docH;
            var frameConfig = new FrameAnalyzerConfiguration(exportConfig);

            var frames = GetHosts(uiDocument).Select(host => new CncFrame(host, frameConfig));
            var parsedFrames = new LayeredFrameParser(new BeamParser(new CutsPrecollector())).Parse(frames);
            if (!format.FormatDataForPersistance(parsedFrames) || !format.PersistData())
            {
                message = string.IsNullOrWhiteSpace(new FolderCreator(docH, exportConfig).Create())
                    ? "The export folder is missing: save the project, or choose a custom directory in the export configuration."
                    : "No frame with parts to export.";
                return Result.Failed;
            }

            message = string.Join(Environment.NewLine, LoggerByDataTable.GetLines());
            return Result.Succeeded;
        }

        private static ICncFormat CreateFormat(DocumentContainer docH)
        {
            switch (Core.SawType)
            {
                case CncType.Easyframe:
                case CncType.WoodStudio:
                case CncType.HS9x_G3:
                case CncType.ESAB26:
                    return new EasyFrameFormat(docH, new FileNameAndFolderCachedProvider(docH), Core.SawType);
                case CncType.Gannomat111:
                case CncType.Homag:
                case CncType.Holzma:
                case CncType.SCMTaction:
                    return new WupFormat(docH, new FileNameAndFolderCachedProvider(docH));
                default:
                    return null;
            }
        }

        private static List<HostObject> GetHosts(UIDocument uiDocument)
        {
            var doc = uiDocument.Document;
            var selected = uiDocument.Selection.GetElementIds().Select(doc.GetElement).OfType<HostObject>().ToList();
            return selected.Count > 0
                ? selected
                : new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                    .Select(fi => fi.Host).OfType<HostObject>().Distinct().ToList();
        }
    }
}
