using System.Collections.Generic;
using System.Linq;

namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// The trimming of one sheathing layer: an item per cut position and the rules for short
/// rectangular holes and round holes. Lengths in feet.
/// </summary>
public class SheetingTrimmingConfig
{
    public List<SheetingTrimmingConfigItem> ConfigItems { get; set; } = [];

    /// <summary>Holes whose sides are all shorter than this take RectangularHoleTrimOverrideSizeCommand.</summary>
    public double RectangularHoleTrimOverrideSize { get; set; }

    public TrimmingOperationType RectangularHoleTrimOverrideSizeCommand { get; set; }

    public RoundOvelappingHolesOperationType OvelerlappingRoundHolesCommandType { get; set; }

    public RoundOvelappingHolesOperationType RoundHolesCommandType { get; set; }

    /// <summary>Round holes wider than this take LargeRoundHolesCommandType.</summary>
    public double LargeRoundHolesDiameter { get; set; }

    public RoundOvelappingHolesOperationType LargeRoundHolesCommandType { get; set; }

    /// <summary>Round holes at the sheet's edge are drilled like inner ones.</summary>
    public bool TreatRoundEdgeHolesAsInner { get; set; }

    /// <summary>Sheets at least this long (1250 mm to begin with) keep their factory sides: those are not cut.</summary>
    public double NominalSheathingWidth { get; set; } = 1250 / 304.8;

    /// <summary>
    /// A position not configured yet gets an item with the default settings, kept from then on.
    /// </summary>
    public SheetingTrimmingConfigItem GetConfigItem(SheetingTrimmingPosition position)
    {
        var item = ConfigItems.FirstOrDefault(i => i.Position == position);
        if (item == null)
        {
            item = new SheetingTrimmingConfigItem { Position = position };
            ConfigItems.Add(item);
        }

        return item;
    }
}
