using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// How the members of a frame are exported.
    /// </summary>
    public class FrameElementsConfig
    {
        [JsonIgnore]
        public Document Doc { get; set; }

        /// <summary>The members are only marked by the machine, not cut.</summary>
        public bool OnlyMarking { get; set; }

        /// <summary>The digits lengths and angles are rounded to in the machine's data.</summary>
        public int RoundingPrecision { get; set; } = 2;

        public AdditionalLayersType ExportAdditionalLayersAs { get; set; } = AdditionalLayersType.SL;

        /// <summary>The frames are written flipped, their interior face up: cuts go into the other face.</summary>
        public bool ExportFlipped { get; set; }

        /// <summary>The inner and outer sides of the layers are swapped in the WUP codes.</summary>
        public bool ExportInverted { get; set; }

        /// <summary>The element is exported turned by 90 degrees clockwise: vertical members become horizontal ones.</summary>
        public bool ExportRotated90Clocwise { get; set; }

        public SeatCutOperationType SeatCutOperationWupCommand { get; set; } = SeatCutOperationType.StudCut;

        /// <summary>Holes up to this diameter (feet) follow DrillOperationWupCommand, larger ones LargeDrillOperationWupCommand.</summary>
        public double DrillOperationWupCommandMaxDiameter { get; set; } = 0.0984251969;

        public DrillingOperationType DrillOperationWupCommand { get; set; } = DrillingOperationType.Drill;

        public DrillingOperationType LargeDrillOperationWupCommand { get; set; } = DrillingOperationType.PAF;

        public ElementPositionMarking ElementPositionMarking { get; set; } = new ElementPositionMarking();

        /// <summary>The parameters the members' files can be separated by.</summary>
        [JsonIgnore]
        public List<ParameterDescriptor> AvailableParameters { get; private set; }

        public void FillAvailableParametersForElementsFileSeparation(Document doc)
        {
            AvailableParameters = ParameterDescriptor.Collect(doc, typeof(FamilyInstance));
        }
    }
}
