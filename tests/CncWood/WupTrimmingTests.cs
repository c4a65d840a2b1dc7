using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using Xunit;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The sheathing trimming and blocked areas (J19) and the siding trimming (J20) of the WUP export,
/// run as the CNC export command runs them for a Gannomat111. wup-sheathing.json: a wall whose three
/// sheets have a window opening (lx 399.6-1009.2, ly 914.4-1828.8), a round hole (diameter
/// 121.92 mm) and a notch at the bottom edge. wup-siding.json: two walls side by side with
/// horizontal boards, the first with a window (lx 1219.2-2438.4, ly 914.4-1828.8).
/// </summary>
public class WupTrimmingTests : CncExportTests
{
    private const double Mm = 1 / 304.8;

    private List<string> _lines;

    /// <summary>
    /// The sheathing layer's cuts and zones as written, one text each: the start line's command
    /// (PSG, PAF, PSF, D, UMR, MP) and the lx,ly of its point and arc lines, or of the drill.
    /// </summary>
    private List<string> Export(Action<ExportConfiguration> change = null, string model = "wup-sheathing.json", string file = "W1.wup", Action<JObject> reshape = null)
    {
        SaveDefault(change);
        Assert.Equal(Result.Succeeded, Export(reshape == null ? Open(model) : Open(model, reshape), CncType.Gannomat111));

        var paths = new List<string>();
        _lines = ReadLines(file);
        foreach (var line in _lines.Skip(1).Where(l => !l.StartsWith("PLA") && !l.StartsWith("SLA") && !l.StartsWith("NR ")).TakeWhile(l => !l.StartsWith("UG")))
        {
            var head = line.Split(' ')[0];
            var fields = line.Substring(head.Length).Trim(' ', ';').Split(',');
            var at = head is "MP" or "D" or "UMR" ? 1 : 0;
            var point = fields.Length > at + 1 ? " " + fields[at] + "," + fields[at + 1] : "";
            if (head == "PP" || head == "KB")
            {
                paths[paths.Count - 1] += point;
            }
            else
            {
                paths.Add(head + (head is "D" or "UMR" or "MP" ? point : ""));
            }
        }

        return paths;
    }

    private const string Opening = "PSG 399.6,914.4 399.6,1828.8 1009.2,1828.8 1009.2,914.4 399.6,914.4";

    [Fact]
    public void TheSheathingIsCutAlongItsOpeningHoleNotchAndSidesWithZonesAroundTheHoles()
    {
        var paths = Export(c =>
        {
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.OuterLoopCurves).Offsets.Add(10 * Mm);
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.InnerLoopCurves).Offsets.Add(5 * Mm);
        });

        Assert.Equal(
        [
            "PSF 389.6,904.4 389.6,1838.8 1019.2,1838.8 1019.2,904.4 389.6,904.4",
            "PSF 1735.72,391.24 1735.72,523.16 1867.64,523.16 1867.64,391.24 1735.72,391.24",
            Opening,
            "PSG 1740.72,457.2 1801.68,518.16 1862.64,457.2 1801.68,396.24 1740.72,457.2 1740.72,457.2",
            "PSG 3295.2,0 3295.2,152.4 3142.8,152.4 3142.8,0",
            "PSG 3600,0 3295.2,0",
            "PSG 3142.8,0 0,0",
            "PSG 0,2500 3600,2500",
            "PSG 0,0 0,2500",
            "PSG 3600,2500 3600,0"
        ], paths);
    }

    private static SheetingTrimmingConfig Trimming(ExportConfiguration c) =>
        c.AdvancedConfig.SheathingTrimmingSettings.GetConfigurationByLayerIndex(ElementUtils.LayerType.Sheathing_Outer, 1);

    private const string Hole = "PSG 1740.72,457.2 1801.68,518.16 1862.64,457.2 1801.68,396.24 1740.72,457.2 1740.72,457.2";
    private const string Notch = "PSG 3295.2,0 3295.2,152.4 3142.8,152.4 3142.8,0";

    [Fact]
    public void AnOpeningIsCutAsOneLoopUnlessASideIsOffsetThenSideBySide()
    {
        var paths = Export(c => Trimming(c).GetConfigItem(SheetingTrimmingPosition.OpeningLeft).CutLineSideOffset = 10 * Mm);

        Assert.Equal(["PSG 389.6,914.4 389.6,1828.8", "PSG 1009.2,1828.8 1009.2,914.4", "PSG 1009.2,914.4 399.6,914.4", "PSG 399.6,1828.8 1009.2,1828.8", Hole, Notch],
            paths.Take(6));

        // With its sides switched off the opening is not cut.
        Assert.Equal([Hole, Notch], Export(c =>
        {
            foreach (var side in new[] { SheetingTrimmingPosition.OpeningLeft, SheetingTrimmingPosition.OpeningRight, SheetingTrimmingPosition.OpeningBottom, SheetingTrimmingPosition.OpeningTop })
            {
                Trimming(c).GetConfigItem(side).Perform = false;
            }
        }).Take(2));
    }

    [Fact]
    public void RoundHolesAreDrilledOrMilledByTheirDiameterAndCutOnceThroughEqualLayers()
    {
        Assert.Equal([Opening, "PSG", "D 1801.68,457.2", Notch], Export(c =>
        {
            Trimming(c).RoundHolesCommandType = RoundOvelappingHolesOperationType.KeepFirstTool;
            Trimming(c).LargeRoundHolesDiameter = 200 * Mm;
        }).Take(4));
        Assert.Contains("D 121.92,1801.68,457.2,-175,-15,0;", _lines);
        Assert.Equal([Opening, "UMR 1801.68,457.2", Notch], Export(c =>
        {
            Trimming(c).LargeRoundHolesDiameter = 100 * Mm;
            Trimming(c).LargeRoundHolesCommandType = RoundOvelappingHolesOperationType.KeepLastTool;
        }).Take(3));

        // Both sheathing layers have the hole: the outer one cuts it through both (30 mm), the inner one not at all.
        Assert.Equal([Hole, "PSG 3600,0 0,0", "PSG 0,2500 3600,2500", "PSG 3600,0 0,0", "PSG 0,2500 3600,2500"],
            Export(c => Trimming(c).GetConfigItem(SheetingTrimmingPosition.RoundOut).CombineTrimmingBetweenLayers = true, "wup-two-sheathings.json"));
        Assert.Contains("PP 1740.72,457.2,-190,-30,0,0;", _lines);

        // Flipped, the round hole is drilled from the other side, and so is a round notch in the edge taken as an inner hole.
        Export(c =>
        {
            Trimming(c).TreatRoundEdgeHolesAsInner = true;
            Trimming(c).RoundHolesCommandType = RoundOvelappingHolesOperationType.KeepFirstTool;
            Trimming(c).LargeRoundHolesDiameter = 200 * Mm;
            c.FrameElementsConfig.ExportFlipped = true;
        }, reshape: model =>
        {
            var profile = model["elements"].Single(e => (string)e["parameters"]?["Mark"] == "W1-OSB1")["extrusion"]["profile"];
            profile[3].Remove();
            profile[2] = JObject.Parse("{ \"arc\": [1.25, 0.237860892, 0.25] }");
        });
        Assert.Equal(["D 121.92,1801.68,457.2,-175,15,0;", "MP 76.2,3219,0,-175,15,0;"], _lines.Where(l => l.StartsWith("MP ") || l.StartsWith("D ")));
    }

    [Fact]
    public void CutoutsAndSidesAreOffsetLengthenedAndTurnedAsSet()
    {
        var paths = Export(c =>
        {
            Trimming(c).GetConfigItem(SheetingTrimmingPosition.SideCutouts).CutLineSideOffset = 5 * Mm;
            Trimming(c).GetConfigItem(SheetingTrimmingPosition.Bottom).Direction = TrimmingDirection.Anticlockwise;
            Trimming(c).GetConfigItem(SheetingTrimmingPosition.Bottom).CutLineStartOffset = 20 * Mm;
        });

        // An offset notch is cut side by side, pushed out into the sheet; the bottom runs the other way, 20 mm longer at its start.
        Assert.Equal(["PSG 3300.2,0 3300.2,152.4", "PSG 3295.2,157.4 3142.8,157.4", "PSG 3137.8,152.4 3137.8,0", Opening, Hole, "PSG -20,0 3142.8,0", "PSG 3275.2,0 3600,0"],
            paths.Take(7));
    }

    [Fact]
    public void ZonesAroundACutoutAreOneBoxWhenMergedElseAStripAlongEachSide()
    {
        Assert.Equal("PSF 3137.8,-5 3137.8,157.4 3300.2,157.4 3300.2,-5 3137.8,-5", Export(c =>
        {
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.SideCutouts).Offsets.Add(5 * Mm);
            c.AdvancedConfig.SheethingBlockedArea.MergeCloseLoopBlockedAreas = true;
        })[0]);
        // The top and bottom strips take the TopSideCurves offset (5 mm), the left and right ones the RightSides offset (8 mm).
        Assert.Equal(
        [
            "PSF 3290.2,-5 3290.2,157.4 3300.2,157.4 3300.2,-5 3290.2,-5",
            "PSF 3300.2,147.4 3137.8,147.4 3137.8,157.4 3300.2,157.4 3300.2,147.4",
            "PSF 3147.8,157.4 3147.8,-5 3137.8,-5 3137.8,157.4 3147.8,157.4",
            "PSF 3605,-5 3290.2,-5 3290.2,5 3605,5 3605,-5",
            "PSF 3147.8,-5 -5,-5 -5,5 3147.8,5 3147.8,-5",
            "PSF -5,2505 3605,2505 3605,2495 -5,2495 -5,2505",
            "PSF -8,-8 -8,2508 8,2508 8,-8 -8,-8",
            "PSF 3608,2508 3608,-8 3592,-8 3592,2508 3608,2508",
            Opening
        ], Export(c =>
        {
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.SideCutouts).Offsets.Add(5 * Mm);
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.TopSideCurves).Offsets.Add(5 * Mm);
            c.AdvancedConfig.SheethingBlockedArea.GetConfigItem(SheetingTrimmingPosition.RightSides).Offsets.Add(8 * Mm);
        }).Take(9));
    }

    private const string SidingOpening = "PSG 1219.2,914.4 1219.2,1828.8|PSG 1219.2,1828.8 2438.4,1828.8|PSG 2438.4,1828.8 2438.4,914.4|PSG 2438.4,914.4 1219.2,914.4";

    private static void OpeningZones(ExportConfiguration c, bool merge)
    {
        c.AdvancedConfig.SidingBlockedArea.Perform = true;
        c.AdvancedConfig.SidingBlockedArea.MergeCloseLoopBlockedAreas = merge;
        foreach (var type in new[] { SidingTrimmingType.OpeningTrimmingLeft, SidingTrimmingType.OpeningTrimmingRight, SidingTrimmingType.OpeningTrimmingTop, SidingTrimmingType.OpeningTrimmingBottom })
        {
            c.AdvancedConfig.SidingBlockedArea.GetConfig(type).BlockedAreaOffset = (type == SidingTrimmingType.OpeningTrimmingTop ? 20 : 10) * Mm;
        }
    }

    [Fact]
    public void TheSidingIsCutRoundItsOpeningSideBySideThenAlongItsOuterSides()
    {
        Assert.Equal(SidingOpening + "|PSG 0,2438.4 3657.6,2438.4|PSG 0,0 3657.6,0|PSG 0,0 0,2438.4|PSG 3657.6,2438.4 3657.6,0",
            string.Join("|", Export(null, "wup-siding.json")));
    }

    [Fact]
    public void SidingTopAndBottomCutsRunOnAcrossTheFramesOfOneFile()
    {
        var paths = Export(OneFile, "wup-siding.json", "W1_W2.wup");

        // The second wall's lines follow on the first's, 3657.6 further; the point where they meet is written once.
        Assert.Equal(SidingOpening + "|PSG 0,0 0,2438.4|PSG 3657.6,2438.4 3657.6,0|PSG 0,2438.4 3657.6,2438.4 7315.2,2438.4|PSG 0,0 3657.6,0 7315.2,0",
            string.Join("|", paths));
        Assert.Equal(["PP 0,0,-180,-20,0,0;", "PP 0,2438.4,-180,-20,0,0;", "PP 3657.6,2438.4,-180,-20,0,0;", "PP 3657.6,0,-180,-20,0,0;"],
            _lines.SkipWhile(l => !l.StartsWith("ELM 3657.6,2438.4,180,W2")).Where(l => l.StartsWith("PP")));
    }

    [Fact]
    public void SidingTopAndBottomCutsOfLaterFramesAreKeptWhenTheFirstFramesDiffer()
    {
        // W1 also has boards inside, in a third layer that W2 lacks.
        Export(OneFile, "wup-siding.json", "W1_W2.wup", model =>
        {
            var elements = (JArray)model["elements"];
            var type = (JObject)elements.Single(e => (string)e["key"] == "wt").DeepClone();
            type["key"] = "wt-inside";
            ((JArray)type["layers"]).Add(type["layers"][0].DeepClone());
            elements.Insert(elements.IndexOf(elements.Single(e => (string)e["key"] == "W1")), type);
            elements.Single(e => (string)e["key"] == "W1")["type"] = "wt-inside";
            // The wall grows 20 mm about its line: its members move 10 mm out, and a copy of each board goes 180 mm in from there.
            foreach (var member in elements.Where(e => (string)e["host"] == "W1").ToList())
            {
                Move(member, 10 * Mm);
                if (((string)member["parameters"]["Mark"]).StartsWith("W1SD"))
                {
                    var inside = member.DeepClone();
                    inside["parameters"]["Mark"] = "W1IN" + ((string)member["parameters"]["Mark"]).Substring(4);
                    Move(inside, -180 * Mm);
                    elements.Add(inside);
                }
            }
        });

        // Each frame's sidings keep their own top and bottom cuts, from 0 to 3657.6: W1's two, then W2's.
        Assert.Equal([3, 3], TopAndBottomRuns());

        // Nor are W2's lost when W1 has no siding.
        Export(OneFile, "wup-siding.json", "W1_W2.wup", model => W1Boards(model).ForEach(e => e.Remove()));
        Assert.Equal([1, 1], TopAndBottomRuns());

        // Nor W2's top when W1's boards rise to a steep gable, whose sloping sides are its left and right: W2's starts the top line.
        Export(OneFile, "wup-siding.json", "W1_W2.wup", model =>
        {
            var boards = W1Boards(model);
            boards.Skip(2).ToList().ForEach(e => e.Remove());
            var y = (double)boards[1]["extrusion"]["profile"][0][1];
            boards[1]["extrusion"]["profile"] = JArray.FromObject(new[] { new[] { 0, y, 1 }, [12, y, 1], [12, y, 2], [6, y, 8.5], [0, y, 2] });
        });
        Assert.Contains("PP 3657.6,2438.4 PP 7315.2,2438.4", Runs());

        int[] TopAndBottomRuns()
        {
            var runs = Runs();
            return [runs.Count(r => r == "PP 0,2438.4 PP 3657.6,2438.4"), runs.Count(r => r == "PP 0,0 PP 3657.6,0")];
        }
    }

    private static void OneFile(ExportConfiguration c)
    {
        c.AssemblyStationConfig.JointToOneFile = true;
        c.AssemblyStationConfig.MergeSidingTrimmingLine = true;
    }

    private static List<JToken> W1Boards(JObject model) => model["elements"].Where(e => ((string)e["parameters"]?["Mark"])?.StartsWith("W1SD") == true).ToList();

    private static void Move(JToken member, double y)
    {
        foreach (var point in member["extrusion"]["profile"].Concat(member["line"]))
        {
            point[1] = (double)point[1] + y;
        }
    }

    /// <summary>Each two lines that follow one another, by their heads and first two fields.</summary>
    private List<string> Runs() =>
        _lines.Zip(_lines.Skip(1), (from, to) => string.Join(",", from.Split(',').Take(2)) + " " + string.Join(",", to.Split(',').Take(2))).ToList();

    [Fact]
    public void SidingCutsRunTheirSetWayAndTheirZonesAreOnePerSideOrOneBox()
    {
        var paths = Export(c =>
        {
            c.AdvancedConfig.SidingTrimmingSettings.GetConfig(SidingTrimmingType.OpeningTrimmingLeft).CutDirection = SidingTrimmingCutDirection.Descending;
            OpeningZones(c, false);
        }, "wup-siding.json");

        Assert.Equal(
        [
            "PSG 1219.2,1828.8 1219.2,914.4",
            "PSG 1219.2,1828.8 2438.4,1828.8",
            "PSG 2438.4,1828.8 2438.4,914.4",
            "PSG 2438.4,914.4 1219.2,914.4",
            "PSF 1209.2,904.4 1209.2,1838.8 1229.2,1838.8 1229.2,904.4 1209.2,904.4",
            "PSF 1199.2,1848.8 2458.4,1848.8 2458.4,1808.8 1199.2,1808.8 1199.2,1848.8",
            "PSF 2448.4,1838.8 2448.4,904.4 2428.4,904.4 2428.4,1838.8 2448.4,1838.8",
            "PSF 2448.4,904.4 1209.2,904.4 1209.2,924.4 2448.4,924.4 2448.4,904.4"
        ], paths.Take(8));

        // Merged, the opening gets one box grown by the largest of its sides' offsets (20 mm at the top).
        Assert.Equal("PSF 1199.2,894.4 1199.2,1848.8 2458.4,1848.8 2458.4,894.4 1199.2,894.4", Export(c => OpeningZones(c, true), "wup-siding.json")[4]);
    }

    [Fact]
    public void OnlyOpeningsWithAllSidesShorterThanTheOverrideSizeTakeItsCommand()
    {
        var paths = Export(c =>
        {
            Trimming(c).RectangularHoleTrimOverrideSize = 200 * Mm;
            Trimming(c).RectangularHoleTrimOverrideSizeCommand = TrimmingOperationType.CounterCuttingArea;
            Trimming(c).GetConfigItem(SheetingTrimmingPosition.OpeningLeft).CutLineSideOffset = 10 * Mm;
        }, "wup-two-openings.json");

        // A 152.4 mm square opening, then the window: both side by side, only the small one and the notch as counter cuts.
        Assert.Equal(["PAF", "PAF", "PAF", "PAF", "PSG", "PSG", "PSG", "PSG", "PSG", "PAF", "PSG"], paths.Take(11).Select(p => p.Split(' ')[0]));
    }
}
