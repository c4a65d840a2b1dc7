namespace WelteRex.GeometryAnalyzer.Enums;

public enum CutType
{
    CleanCut,
    Tenon,
    MachineOperation,
    LongitudinalSaws,
    NailingLineCutE_Single,
    NailingPads,
    StudCutPlaneType,
    AlongSideCut,
    SeatCut,
    MultiDrillPattern,
    HoleCut,
    RectangularOpening,
    CircularOpening,
    Housing,
    Profile,
    BirdsMouth,
    VCut,
    RectangularOpeningOnEnd,
    SlotCutoutOnEnd,
    LayoutPositionMarkCut
}
