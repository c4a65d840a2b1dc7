using WelteRex.CncWood.Utils;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;
using static WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses.CncType;

namespace WelteRex.Tests.CncWood;

public class CncTypeExtensionsTests
{
    private static CncType[] Machines(Func<CncType, bool> flag) =>
        Enum.GetValues(typeof(CncType)).Cast<CncType>().Where(flag).OrderBy(t => t).ToArray();

    private static CncType[] Sorted(params CncType[] machines) => machines.OrderBy(t => t).ToArray();

    [Fact]
    public void TheNailingMachinesAloneGetTheAdvancedConfiguration()
    {
        Assert.Equal(Sorted(Gannomat111, SCMTaction, Homag, Holzma), Machines(c => c.AdvancedConfigurationAvailable()));
        Assert.Equal(new[] { SCMTaction }, Machines(c => c.FileVersionSelectionAvailable()));
    }

    [Fact]
    public void TheNailingAndSidingOptionsStayInStepWithTheAdvancedConfiguration()
    {
        var flags = new Func<CncType, bool>[]
        {
            c => c.GenerateNailingLinesAvailable(),
            c => c.InteriorSheatingNailingTreeNodeAvailable(),
            c => c.ExteriorSheatingNailingTreeNodeAvailable(),
            c => c.SidingTrimmingConfigTreeNodeAvailable(),
            c => c.SidingNailingConfigTreeNodeAvailable(),
            c => c.PerformNailingForSheathingsByConfiguration(),
            c => c.PerformSidingTrimmingByConfiguration()
        };

        var advanced = Machines(c => c.AdvancedConfigurationAvailable());
        Assert.All(flags, flag => Assert.Equal(advanced, Machines(flag)));
    }

    [Fact]
    public void TheExportSetsNestFromWallsToScheduledBeams()
    {
        var walls = Machines(c => c.ExportWallsAvailable());
        var oneBeam = Machines(c => c.ExportOneBeamAvailable());

        Assert.Equal(Sorted(Makita, Altec480, Holzma, Homag, JayTurner, Gannomat111, SCMTaction, FriendExplorer520,
                            FriendExplorer540, UrbanRitter, DakonKD1200), walls);
        Assert.Equal(walls, Machines(c => c.ExportFloorsAvailable()));
        Assert.Equal(walls.Except(new[] { SCMTaction, UrbanRitter }).ToArray(), oneBeam);
        Assert.Equal(oneBeam, Machines(c => c.ExportRoofsAvailable()));
        Assert.Equal(oneBeam.Except(new[] { FriendExplorer520, FriendExplorer540 }).ToArray(), Machines(c => c.ExportExportScheduleBeamsAvailable()));
        Assert.Equal(Sorted(FriendExplorer520, FriendExplorer540), Machines(c => c.ExportScheduleFramesAvailable()));
    }

    [Fact]
    public void PanelExportsAreForTheirOwnMachines()
    {
        var panels = Sorted(CasaDasPortas, Faro, Altec480);

        Assert.Equal(panels, Machines(c => c.ExportClPanelsAvailible()));
        Assert.Equal(panels, Machines(c => c.ExportExportSchedulePanelsAvailable()));
        Assert.Equal(Sorted(Faro, Altec480), Machines(c => c.ExportHostSheathingsAndPanels()));
        Assert.Equal(Sorted(Makita, Holzma, Homag, Altec480), Machines(c => c.ExportTrussesAvailable()));
    }
}
