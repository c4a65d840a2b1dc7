using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using WelteRex.Common.Filtering;
using WelteRex.Common.Filtering.Implementations;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;

namespace WelteRex.CncWood.ViewModels.Configurations.CncConfiguration
{
    /// <summary>Where the nailing lines of a sheathing layer come from.</summary>
    public enum NailingLinesSource
    {
        /// <summary>Along the edges of the sheets, and their centre lines.</summary>
        BySheathingContour,
        /// <summary>The nailing-line family instances placed on the sheets.</summary>
        ByNailingLineFamilies
    }

    /// <summary>
    /// How the sheathing on one side of the frame is nailed; saved with the export configuration.
    /// Lengths are in feet.
    /// </summary>
    public class CncNailingConfiguration
    {
        /// <summary>The sheathing is nailed, on machines that nail it.</summary>
        public bool PerformNailing { get; set; } = true;

        public NailingLinesSource LinesSource { get; set; }

        public SheatNailingLayoutType LayoutType { get; set; } = SheatNailingLayoutType.Fixed;

        public RoundingType Rounding { get; set; }

        /// <summary>Sheets whose parameter of this name reads as the value below get no nailing lines.</summary>
        public string ExcludedPartsParameterName { get; set; }

        public string ExcludedPartsParameterValue { get; set; }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<CncNailingConfigItem> ConfigItems { get; set; } = new List<CncNailingConfigItem>
        {
            Item(NailingLineOffsetType.DetailToBack, 50),
            Item(NailingLineOffsetType.SheatEnd, 10),
            Item(NailingLineOffsetType.DetailEnd, 10),
            Item(NailingLineOffsetType.DetailStart, 10),
            Item(NailingLineOffsetType.SideOffsetFromBorder, 10),
            Item(NailingLineOffsetType.SideOffsetFromBorderOpposite, 10),
            Item(NailingLineOffsetType.EndOffset, 20),
            Item(NailingLineOffsetType.EndHorizontalOffset, 20),
            Item(NailingLineOffsetType.CenterLength, 0),
            new CncNailingConfigItem { NailingOffsetType = NailingLineOffsetType.CenterWidth, Position = NailingLinePosition.Center, Values = { 0 } },
            Item(NailingLineOffsetType.EdgeNailingSpacing, 150),
            Item(NailingLineOffsetType.FieldNailingSpacing, 300),
            new CncNailingConfigItem { NailingOffsetType = NailingLineOffsetType.NailNumber, Values = { 1 } }
        };

        [JsonIgnore]
        public IFilter<Element> NailingPartsFiltering => string.IsNullOrEmpty(ExcludedPartsParameterName)
            ? new EmptyFilter<Element>()
            : new ParameterValueFilter(ExcludedPartsParameterName, ExcludedPartsParameterValue);

        private static CncNailingConfigItem Item(NailingLineOffsetType type, double millimetres)
        {
            return new CncNailingConfigItem { NailingOffsetType = type, Values = { millimetres / 304.8 } };
        }
    }
}
