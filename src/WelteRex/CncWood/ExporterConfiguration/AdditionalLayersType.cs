namespace WelteRex.CncWood.ExporterConfiguration
{
    /// <summary>
    /// How the layers beside the main frame are written: their nailers and sidings as SL parts, all
    /// of them as PL panels, or all but the sidings as PL panels.
    /// </summary>
    public enum AdditionalLayersType
    {
        SL,
        PLx,
        PLxExceptSidings
    }
}
