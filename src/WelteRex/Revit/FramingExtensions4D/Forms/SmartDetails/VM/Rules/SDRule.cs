namespace WelteRex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Rules;

/// <summary>
/// A smart-detail rule: how far from its host a detail looks for the elements it meets.
/// </summary>
public class SDRule
{
    /// <summary>In feet.</summary>
    public double SearchDistance { get; set; }
}
