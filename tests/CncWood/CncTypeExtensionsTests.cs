using WelteRex.CncWood.Utils;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;
using static WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses.CncType;

namespace WelteRex.Tests.CncWood;

public class CncTypeExtensionsTests
{
    private static CncType[] Machines(Func<CncType, bool> flag) =>
        Enum.GetValues(typeof(CncType)).Cast<CncType>().Where(flag).ToArray();

    /// <summary>
    /// The flags are separate lists of machines; those meant to match must stay in step.
    /// </summary>
    [Fact]
    public void FlagsThatGoTogetherNameTheSameMachines()
    {
        // The machines the WUP format exports for get the advanced configuration and each nailing
        // and siding option of it.
        Assert.All(new Func<CncType, bool>[]
        {
            c => c.AdvancedConfigurationAvailable(),
            c => c.GenerateNailingLinesAvailable(),
            c => c.InteriorSheatingNailingTreeNodeAvailable(),
            c => c.ExteriorSheatingNailingTreeNodeAvailable(),
            c => c.SidingTrimmingConfigTreeNodeAvailable(),
            c => c.SidingNailingConfigTreeNodeAvailable(),
            c => c.PerformNailingForSheathingsByConfiguration(),
            c => c.PerformSidingTrimmingByConfiguration()
        }, flag => Assert.Equal(new[] { Gannomat111, Homag, Holzma, SCMTaction }, Machines(flag)));

        // Walls and floors go alike, as do single beams and roofs; the lists nest down to scheduled beams.
        var walls = Machines(c => c.ExportWallsAvailable());
        var oneBeam = Machines(c => c.ExportOneBeamAvailable());
        Assert.Equal(walls, Machines(c => c.ExportFloorsAvailable()));
        Assert.Equal(oneBeam, Machines(c => c.ExportRoofsAvailable()));
        Assert.Equal(walls.Except(new[] { SCMTaction, UrbanRitter }).ToArray(), oneBeam);
        Assert.Equal(oneBeam.Except(new[] { FriendExplorer520, FriendExplorer540 }).ToArray(), Machines(c => c.ExportExportScheduleBeamsAvailable()));
        Assert.Equal(Machines(c => c.ExportClPanelsAvailible()), Machines(c => c.ExportExportSchedulePanelsAvailable()));
    }
}
