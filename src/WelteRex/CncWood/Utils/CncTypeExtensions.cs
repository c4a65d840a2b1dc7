/*
 * Maps each CncType value to a set of yes/no capability flags. Every method is a pure extension
 * predicate that returns true only when the machine type equals one of the values it lists, and
 * false for every other value. The methods share no state and can be called in any order. Several
 * predicates test identical sets of types. The option-level trimming and nailing predicates are
 * subsets of the matching tree-node predicate.
 */
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;

namespace WelteRex.CncWood.Utils
{
    /// <summary>
    /// Расширения CncType — расчётные флаги доступности функций в зависимости от типа станка.
    /// </summary>
    public static class CncTypeExtensions
    {
        /// <summary>
        /// Four machine types pass here. GenerateNailingLinesAvailable,
        /// InteriorSheatingNailingTreeNodeAvailable, ExteriorSheatingNailingTreeNodeAvailable,
        /// SidingTrimmingConfigTreeNodeAvailable, SidingNailingConfigTreeNodeAvailable,
        /// PerformNailingForSheathingsByConfiguration and PerformSidingTrimmingByConfiguration test
        /// the same four values in a different order. Each set is written out separately, so
        /// changing one leaves the others as they are.
        /// </summary>
        public static bool AdvancedConfigurationAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        public static bool GenerateNailingLinesAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.Homag
            || cnc == CncType.Holzma
            || cnc == CncType.SCMTaction;

        /// <summary>
        /// Nine types pass, and ExportRoofsAvailable tests the same nine. ExportWallsAvailable and
        /// ExportFloorsAvailable add SCMTaction and UrbanRitter to this set.
        /// ExportExportScheduleBeamsAvailable drops the two FriendExplorer values from it.
        /// </summary>
        public static bool ExportOneBeamAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Altec480
            || cnc == CncType.Holzma
            || cnc == CncType.Homag
            || cnc == CncType.JayTurner
            || cnc == CncType.Gannomat111
            || cnc == CncType.FriendExplorer520
            || cnc == CncType.FriendExplorer540
            || cnc == CncType.DakonKD1200;

        /// <summary>
        /// Tests the same three values as ExportExportSchedulePanelsAvailable.
        /// ExportHostSheathingsAndPanels tests the two of them other than CasaDasPortas.
        /// </summary>
        public static bool ExportClPanelsAvailible(this CncType cnc)
            => cnc == CncType.CasaDasPortas
            || cnc == CncType.Faro
            || cnc == CncType.Altec480;

        public static bool ExportHostSheathingsAndPanels(this CncType cnc)
            => cnc == CncType.Faro
            || cnc == CncType.Altec480;

        /// <summary>
        /// Eleven types pass, the widest set in the class, and ExportFloorsAvailable tests the
        /// identical eleven.
        /// </summary>
        public static bool ExportWallsAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Altec480
            || cnc == CncType.Holzma
            || cnc == CncType.Homag
            || cnc == CncType.JayTurner
            || cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.FriendExplorer520
            || cnc == CncType.FriendExplorer540
            || cnc == CncType.UrbanRitter
            || cnc == CncType.DakonKD1200;

        public static bool ExportFloorsAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Altec480
            || cnc == CncType.Homag
            || cnc == CncType.Holzma
            || cnc == CncType.JayTurner
            || cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.FriendExplorer520
            || cnc == CncType.FriendExplorer540
            || cnc == CncType.UrbanRitter
            || cnc == CncType.DakonKD1200;

        public static bool ExportRoofsAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Altec480
            || cnc == CncType.Gannomat111
            || cnc == CncType.Homag
            || cnc == CncType.Holzma
            || cnc == CncType.FriendExplorer520
            || cnc == CncType.FriendExplorer540
            || cnc == CncType.DakonKD1200
            || cnc == CncType.JayTurner;

        /// <summary>
        /// Four types pass, and each of them also passes ExportOneBeamAvailable and
        /// ExportWallsAvailable.
        /// </summary>
        public static bool ExportTrussesAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Holzma
            || cnc == CncType.Homag
            || cnc == CncType.Altec480;

        public static bool ExportExportScheduleBeamsAvailable(this CncType cnc)
            => cnc == CncType.Makita
            || cnc == CncType.Altec480
            || cnc == CncType.JayTurner
            || cnc == CncType.Homag
            || cnc == CncType.Holzma
            || cnc == CncType.Gannomat111
            || cnc == CncType.DakonKD1200;

        public static bool ExportExportSchedulePanelsAvailable(this CncType cnc)
            => cnc == CncType.CasaDasPortas
            || cnc == CncType.Faro
            || cnc == CncType.Altec480;

        /// <summary>
        /// True for exactly the two FriendExplorer values, which are the ones
        /// ExportExportScheduleBeamsAvailable leaves out of the ExportOneBeamAvailable set.
        /// </summary>
        public static bool ExportScheduleFramesAvailable(this CncType cnc)
            => cnc == CncType.FriendExplorer520
            || cnc == CncType.FriendExplorer540;

        /// <summary>
        /// Single-value flags like this one return true for one enum value only. For example, cnc =
        /// CncType.SCMTaction gives false here but true in FileVersionSelectionAvailable.
        /// </summary>
        public static bool OriginByElementsBottomPointsAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool FileVersionSelectionAvailable(this CncType cnc)
            => cnc == CncType.SCMTaction;

        /// <summary>
        /// Two types pass, and ElementIdNameConfigTabVisibleWupAvailable narrows this to
        /// Gannomat111 alone.
        /// </summary>
        public static bool ElementIdentificationTreeNodeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111 || cnc == CncType.Holzma;

        public static bool ElementIdNameConfigTabVisibleWupAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        /// <summary>
        /// The three user-attribute tab flags and PerformGluingForSheathingsByConfiguration each
        /// pass Holzma and nothing else.
        /// </summary>
        public static bool PanelsUserAttributesTabVisibleAvailable(this CncType cnc)
            => cnc == CncType.Holzma;

        public static bool ElementsUserAttributesTabVisibleAvailable(this CncType cnc)
            => cnc == CncType.Holzma;

        public static bool SheathingUserAttributesTabVisibleAvailable(this CncType cnc)
            => cnc == CncType.Holzma;

        /// <summary>
        /// Two types pass here, and AdditionalFramesTreeNodeVisibleAvailable passes only the first
        /// of them.
        /// </summary>
        public static bool MainFrameTreeNodeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111 || cnc == CncType.SCMTaction;

        public static bool AdditionalFramesTreeNodeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        /// <summary>
        /// The rotated plates, pads and plate element type tabs test Gannomat111, while the bottom
        /// and top plate tabs below test SCMTaction alone. No single type passes both groups.
        /// </summary>
        public static bool AddRotatedPlatesNailingTabAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool AddPadsNailingTabAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool AddPlatesElementTypeSelectionTabAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool AddBottomPlatesNailingTabAvailable(this CncType cnc)
            => cnc == CncType.SCMTaction;

        public static bool AddTopPlatesNailingTabAvailable(this CncType cnc)
            => cnc == CncType.SCMTaction;

        public static bool MembraneNailingConfigTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool InteriorSheatingNailingTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        public static bool ExteriorSheatingNailingTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        /// <summary>
        /// Passes Homag only, the same test as SheathingNestingByStockAvailable at the end of the
        /// class.
        /// </summary>
        public static bool SheathingNestingTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Homag;

        /// <summary>
        /// Two types pass. Every SheetingTrimming tab and option predicate below passes Gannomat111
        /// alone, so each of them is true only where this node flag is also true.
        /// </summary>
        public static bool SheetingTrimmingConfigTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111 || cnc == CncType.SCMTaction;

        public static bool SheetingTrimmingConfigTabControlCodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingConfigTabCommandCodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingCutDirectionAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingCombineLayersAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingConfigTabOverlapingRoundHolesCommandCodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool NailersMarkingConfigTabProviderAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        /// <summary>
        /// The siding trimming option flags that follow are subsets of these four. The control and
        /// command code tabs pass Gannomat111, and the saw position tab passes Holzma and Homag.
        /// </summary>
        public static bool SidingTrimmingConfigTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        public static bool SidingTrimmingConfigTabControlCodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SidingTrimmingConfigTabCommandCodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SidingTrimmingConfigTabSawPositionAvailable(this CncType cnc)
            => cnc == CncType.Holzma || cnc == CncType.Homag;

        /// <summary>
        /// The siding nailing option flags are subsets of these four. Device index passes three of
        /// them, nails in blocked area passes only Gannomat111, and command type passes only
        /// SCMTaction.
        /// </summary>
        public static bool SidingNailingConfigTreeNodeAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.SCMTaction
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        /// <summary>
        /// Passes Gannomat111 only, like the three BlockedArea flags further down.
        /// </summary>
        public static bool SheetingTrimmingConfigTabBlockedAreaAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingTreatRoundEdgeHolesAsInnerVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingTreatOverlapingRoundHolesAsInnerVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingOverlapingRoundHolesCommandTypeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingTrimmingRoundHolesCommandTypeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheetingNominalSheathingWidthVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SidingNailingDeviceIndexVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111
            || cnc == CncType.Homag
            || cnc == CncType.Holzma;

        public static bool SidingNailingNailsInBlockedAreaVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SidingNailingCommandTypeVisibleAvailable(this CncType cnc)
            => cnc == CncType.SCMTaction;

        public static bool SheetingTrimmingRectangularHoleTrimOverrideSizeVisibleAvailable(this CncType cnc)
            => cnc == CncType.Gannomat111;

        /// <summary>
        /// These three blocked-area flags share one test, so for any input they are true or false
        /// together.
        /// </summary>
        public static bool BlockedAreaTreeNodeVisible(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool BlockedAreaSheathingTabVisible(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool BlockedAreaSidingTabVisible(this CncType cnc)
            => cnc == CncType.Gannomat111;

        /// <summary>
        /// Two types pass, and both also pass PerformNailingForSheathingsByConfiguration,
        /// SidingNailingConfigTreeNodeAvailable and SidingNailingDeviceIndexVisibleAvailable.
        /// </summary>
        public static bool PerformNailingForSidingsByConfiguration(this CncType cnc)
            => cnc == CncType.Homag || cnc == CncType.Holzma;

        public static bool PerformNailingForSheathingsByConfiguration(this CncType cnc)
            => cnc == CncType.Homag || cnc == CncType.Holzma || cnc == CncType.Gannomat111 || cnc == CncType.SCMTaction;

        public static bool PerformGluingForSheathingsByConfiguration(this CncType cnc)
            => cnc == CncType.Holzma;

        public static bool PerformSidingTrimmingByConfiguration(this CncType cnc)
            => cnc == CncType.Homag || cnc == CncType.Holzma || cnc == CncType.Gannomat111 || cnc == CncType.SCMTaction;

        /// <summary>
        /// Passes Gannomat111 only, the type that also passes OriginByElementsBottomPointsAvailable
        /// and AdditionalFramesTreeNodeVisibleAvailable.
        /// </summary>
        public static bool AnalyzePartsInMainFrame(this CncType cnc)
            => cnc == CncType.Gannomat111;

        public static bool SheathingNestingByStockAvailable(this CncType cnc)
            => cnc == CncType.Homag;
    }
}
