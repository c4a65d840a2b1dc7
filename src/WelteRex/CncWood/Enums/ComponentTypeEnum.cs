namespace WelteRex.CncWood.Enums
{
    /// <summary>
    /// The WUP codes of layer parts without their layer index: panels (PL) and sidings or nailers
    /// (SL), inner (I) or outer (A).
    /// </summary>
    public enum ComponentTypeEnum
    {
        PLI,
        PLA,
        SLI,
        SLA
    }
}
