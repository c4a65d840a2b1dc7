using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.NailingLines;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Configuration;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using Xunit;
using Offset = WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing.NailingLineOffsetType;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// Nailing lines of the sheathing of wup-nailing.json (two 4 ft sheets over studs 2 ft apart, a
/// nailing-line family instance on the second): written by the CNC export for a WUP machine, and the
/// providers' rules on the sheathing parsed as the export parses it. Provider lines are written as
/// "x0 z0 x1 z1" in millimetres; the frame runs from x 8 ft (its left) to 0.
/// </summary>
public class NailingLinesTests : CncExportTests
{
    private readonly Document _doc;

    public NailingLinesTests()
    {
        _doc = Open("wup-nailing.json");
    }

    /// <summary>The lines of the .wup the export writes for Homag with the saved default configuration.</summary>
    private List<string> ExportedLines(Action<CncNailingConfiguration> change)
    {
        SaveDefault(c => change(c.ExteriorSheathingNailing));
        Assert.Equal(Result.Succeeded, Export(_doc, CncType.Homag));
        return ReadLines("W1.wup");
    }

    private NailingLinesProviderResult Provide(INailingLinesProvider provider, CncNailingConfiguration config) => Provide(_doc, provider, config);

    private static NailingLinesProviderResult Provide(Document doc, INailingLinesProvider provider, CncNailingConfiguration config)
    {
        var wall = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<HostObject>().Single();
        var host = new LayeredFrameParser(new BeamParser(new CutsPrecollectorEmpty()))
            .Parse(new CncFrame(wall, new FrameAnalyzerConfiguration(new ExportConfiguration())));
        return provider.Provide(new NailingLinesProviderArgs
        {
            Host = host,
            Layer = host.ParsedLayers.OfType<ParsedLayerPaneling>().Single(),
            Config = config,
            CurrentLayerConfig = new CurrentCncNailingConfiguration(config, 1)
        });
    }

    private NailingLinesProviderResult ByContour(CncNailingConfiguration config) =>
        Provide(new NailingBySheatsContourProvider(new DocumentContainer(_doc)), config);

    private static CncNailingConfiguration Config(NailingLinePosition centerWidth, params (Offset Type, double Mm)[] values) => new()
    {
        ConfigItems = values.Select(v => new CncNailingConfigItem { NailingOffsetType = v.Type, Values = { v.Mm / 304.8 } })
            .Append(new CncNailingConfigItem { NailingOffsetType = Offset.CenterWidth, Position = centerWidth, Values = { 0 } })
            .ToList()
    };

    private static List<string> Lines(IEnumerable<NailingCurve> curves) => curves
        .Select(c => string.Join(" ", new[] { c.C.GetEndPoint(0), c.C.GetEndPoint(1) }
            .SelectMany(p => new[] { p.X, p.Z }).Select(v => Math.Round(v * 304.8, 1).ToString(System.Globalization.CultureInfo.InvariantCulture))))
        .ToList();

    [Fact]
    public void TheExportNailsTheSheathingAlongItsContour()
    {
        var lines = ExportedLines(n => { });

        // The sheathing layer's lines follow its two sheets: each nailing line (x, y, depth from the
        // frame's left, bottom and back; spacing; tool), then the nail its fixed spacing adds at its end.
        var nailing = lines.Skip(3).TakeWhile(l => l.StartsWith("NR ")).ToList();
        Assert.Equal(new[]
        {
            "NR 20,10,11.11,1199.2,10,11.11,150,1;", "NR 10,2418.4,11.11,10,20,11.11,150,1;", "NR 609.6,20,11.11,609.6,2418.4,11.11,300,1;",
            "NR 1209.2,20,11.11,1209.2,2418.4,11.11,150,1;", "NR 1199.2,2428.4,11.11,20,2428.4,11.11,150,1;",
            "NR 1239.2,10,11.11,2418.4,10,11.11,150,1;", "NR 1229.2,2418.4,11.11,1229.2,20,11.11,150,1;", "NR 1828.8,20,11.11,1828.8,2418.4,11.11,300,1;",
            "NR 2428.4,20,11.11,2428.4,2418.4,11.11,150,1;", "NR 2418.4,2428.4,11.11,1239.2,2428.4,11.11,150,1;"
        }, nailing.Where((l, i) => i % 2 == 0));
        Assert.Equal("NR 1199.2,10,11.11,1199.2,10,11.11,0,1;", nailing[1]);
        Assert.Equal(20, lines.Count(l => l.StartsWith("NR ")));
    }

    [Fact]
    public void ANotchInTheSheathingsBorderIsNailedAtThePanelEdgesOffset()
    {
        SaveDefault(c => c.ExteriorSheathingNailing.ConfigItems.Single(i => i.NailingOffsetType == Offset.SheatEnd).Values = [25 / 304.8]);
        Assert.Equal(Result.Succeeded, Export(Open("wup-sheathing.json"), CncType.Homag));

        // wup-sheathing.json's notch in the bottom edge is nailed 25 mm off its sides and top, as
        // the sheets' outer edges are.
        Assert.Subset(ReadLines("W1.wup").ToHashSet(), new HashSet<string> { "NR 3117.8,20,15,3117.8,132.4,15,150,1;", "NR 3320.2,132.4,15,3320.2,20,15,150,1;", "NR 3162.8,177.4,15,3275.2,177.4,15,150,1;" });
    }

    [Fact]
    public void TheExportNailsTheSheathingAlongItsNailingLineFamilies()
    {
        var lines = ExportedLines(n => n.LinesSource = NailingLinesSource.ByNailingLineFamilies);

        // The family's own spacing (100) and tool (2), and the end nail it asks for.
        Assert.Equal(new[] { "NR 1143,1219.2,11.11,76.2,1219.2,11.11,100,2;", "NR 76.2,1219.2,11.11,76.2,1219.2,11.11,0,2;" },
            lines.Where(l => l.StartsWith("NR ")));
    }

    [Fact]
    public void SheathingContourLinesRunAlongEdgesAtTheirOffsetsAndOnCentreLines()
    {
        var result = ByContour(Config(NailingLinePosition.Center, (Offset.SheatEnd, 10), (Offset.DetailEnd, 20), (Offset.DetailStart, 30),
            (Offset.EndOffset, 40), (Offset.EndHorizontalOffset, 50), (Offset.DetailToBack, 100)));

        // Panel edges 10 from the border, the joint at 1219.2 by 20 (left end of the right sheet) and 30
        // (right end of the left sheet); lines stop 40 (across) or 50 (upright) short of their ends.
        Assert.Equal(new[]
        {
            "2398.4 10 1259.2 10", "2428.4 2388.4 2428.4 50", "1828.8 50 1828.8 2388.4", "1249.2 50 1249.2 2388.4", "1259.2 2428.4 2398.4 2428.4",
            "1179.2 10 40 10", "1199.2 2388.4 1199.2 50", "609.6 50 609.6 2388.4", "10 50 10 2388.4", "40 2428.4 1179.2 2428.4"
        }, Lines(result.NailCurves));
        Assert.All(result.NailCurves, c => Assert.Equal(0.1640625, c.C.GetEndPoint(0).Y, 6));
        Assert.Equal(new[] { 1828.8, 609.6 }, result.NailCurves.Where(c => c.NailingSpacingType == Offset.FieldNailingSpacing)
            .Select(c => Math.Round(c.C.GetEndPoint(0).X * 304.8, 1)));
        }

    [Fact]
    public void CentreLinesFollowTheirPositionOrAnOffsetShorterThanTheSheet()
    {
        List<string> CentreLines(NailingLinePosition centerWidth, double centerLength) =>
            Lines(ByContour(Config(centerWidth, (Offset.CenterLength, centerLength))).NailCurves.Where(c => c.NailingSpacingType == Offset.FieldNailingSpacing));

        Assert.Equal(new[] { "1828.8 0 1828.8 2438.4", "609.6 0 609.6 2438.4" }, CentreLines(NailingLinePosition.Center, 0));
        Assert.Equal(new[] { "2438.4 1219.2 1219.2 1219.2", "1219.2 1219.2 0 1219.2" }, CentreLines(NailingLinePosition.ByOffset, 100));
        Assert.Empty(CentreLines(NailingLinePosition.ByOffset, 2438.4));
    }

    [Fact]
    public void PartsMatchingTheFilterGetNoLines()
    {
        var config = Config(NailingLinePosition.Center);
        config.ExcludedPartsParameterName = "Mark";
        config.ExcludedPartsParameterValue = "W1-OSB2";

        var result = ByContour(config);

        Assert.Equal(5, result.NailCurves.Count);
        Assert.All(result.NailCurves, c => Assert.True(c.C.GetEndPoint(0).X <= 4 && c.C.GetEndPoint(1).X <= 4));
    }

    [Fact]
    public void FamilyLinesGoOnlyToThePartMostOfThemLiesOn()
    {
        var type = new FilteredElementCollector(_doc).OfClass(typeof(FamilySymbol)).Single(s => s.Name == "Nailing Line");
        var across = new FamilyInstance(_doc) { Location = new LocationCurve(Line.CreateBound(new XYZ(3, 0.1640625, 6), new XYZ(4.5, 0.1640625, 6))) };
        across.ChangeTypeId(type.Id);

        var result = Provide(new NailingByNailLinesFamily(new DocumentContainer(_doc)), Config(NailingLinePosition.Center));

        Assert.Equal(new[] { "914.4 1828.8 1371.6 1828.8", "1295.4 1219.2 2362.2 1219.2" }, Lines(result.NailCurves));
        Assert.Equal(new[] { "W1-OSB1", "W1-OSB2" }, result.NailCurves.Select(c => c.NailingSource.PartInfo.Part.LookupParameter("Mark").AsString()));
    }

    [Fact]
    public void AFamilyLineAcrossANotchStaysOnTheSheetWhoseFaceHoldsItsLongestPiece()
    {
        // wup-sheathing.json's first sheet has a notch from x 1 to 1.5 ft at its foot.
        var doc = new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "wup-sheathing.json"));
        var type = new FamilySymbol(doc);
        new Parameter(type, "Nail Spacing", 0.5);
        var line = new FamilyInstance(doc) { Location = new LocationCurve(Line.CreateBound(new XYZ(0.5, 0.28707349, 0.25), new XYZ(3.5, 0.28707349, 0.25))) };
        line.ChangeTypeId(type.Id);

        var result = Provide(doc, new NailingByNailLinesFamily(new DocumentContainer(doc)), Config(NailingLinePosition.Center));

        Assert.Equal(new[] { "152.4 76.2 1066.8 76.2" }, Lines(result.NailCurves));
    }
}
