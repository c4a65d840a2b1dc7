namespace WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;

/// <summary>
/// How pads are nailed: the spacing of the nails and its increment (feet), and the nailing device.
/// </summary>
public class PadsNailingConfiguration
{
    public double NailingSpacing { get; set; } = 0.492125984;

    public double IncrementalNailingSpacing { get; set; }

    public int NailingDeviceIndex { get; set; } = 1;
}
