namespace WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis
{
    /// <summary>
    /// Gives the nailing lines of a layer of a frame; null when it has none to give.
    /// </summary>
    public interface INailingLinesProvider
    {
        NailingLinesProviderResult Provide(NailingLinesProviderArgs item);
    }
}
