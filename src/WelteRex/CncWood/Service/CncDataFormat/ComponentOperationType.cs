namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// The machining commands of a WUP file. PSGRef and PAFRef open a sawn (PSG) or milled (PAF)
    /// path whose points follow as PP and KB; the drills' Min forms drill from the axis's minus
    /// side and are written as their plain command with a negative depth.
    /// </summary>
    public enum ComponentOperationType
    {
        None,
        PSG,
        PSGRef,
        PAFRef,
        PSF,
        PML,
        PP,
        PPXYDepth,
        KB,
        SG,
        NR,
        NRYA,
        FRY,
        FRZ,
        MP,
        MPL,
        BOX,
        BOXMin,
        BOY,
        BOYMin,
        BOZ,
        BOZMin,
        D,
        UMR,
        TXT
    }

    /// <summary>The sense of a KB arc move.</summary>
    public enum WUPArcType
    {
        Invalid = 0,
        ClockWise = 2,
        CounterClockWise = 3
    }

    /// <summary>
    /// The reference sides of a member in WUP operations: its right and left long sides (numbered as
    /// CutPosition numbers them) and its two ends.
    /// </summary>
    public static class WUPReferenceType
    {
        public const int Right = 2;
        public const int Left = 4;
        public const int BackLeft = 5;
        public const int BackRight = 6;
    }

    /// <summary>The order group a saw cut is made in.</summary>
    public static class WUPOrderType
    {
        public const int IsOne = 1;
        public const int IsTwo = 2;
        public const int IsThree = 3;
    }
}
