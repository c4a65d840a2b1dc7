using Autodesk.Revit.DB;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis;
using WelteRex.CncWood.BuisnessLogic.Frame.CncFrameAnalysis.Implementations.NailingLines;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Configuration;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.CncWood.ViewModels.Configurations.CncConfiguration;
using WelteRex.ElementExtentions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.PartAndFrame;
using Xunit;
using Offset = WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing.NailingLineOffsetType;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The nailing-line providers on the sheathing of wup-nailing.json (two 4 ft sheets over studs
/// 2 ft apart, a nailing-line family instance on the second), parsed as the CNC export parses it.
/// Lines are written as "x0 z0 x1 z1" in millimetres; the frame runs from x 8 ft (left) to 0.
/// </summary>
public class NailingLinesTests
{
    private readonly Document _doc = new Autodesk.Revit.ApplicationServices.Application()
        .OpenDocumentFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "wup-nailing.json"));

    private NailingLinesProviderResult Provide(INailingLinesProvider provider, CncNailingConfiguration config)
    {
        var wall = new FilteredElementCollector(_doc).OfClass(typeof(Wall)).Cast<HostObject>().Single();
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
    public void FamilyLinesKeepTheirNailingAndGoOnlyToThePartMostOfThemLiesOn()
    {
        var type = new FilteredElementCollector(_doc).OfClass(typeof(FamilySymbol)).Single(s => s.Name == "Nailing Line");
        var across = new FamilyInstance(_doc) { Location = new LocationCurve(Line.CreateBound(new XYZ(3, 0.1640625, 6), new XYZ(4.5, 0.1640625, 6))) };
        across.ChangeTypeId(type.Id);

        var result = Provide(new NailingByNailLinesFamily(new DocumentContainer(_doc)), Config(NailingLinePosition.Center));

        Assert.Equal(new[] { "914.4 1828.8 1371.6 1828.8", "1295.4 1219.2 2362.2 1219.2" }, Lines(result.NailCurves));
        Assert.Equal(new[] { "W1-OSB1", "W1-OSB2" }, result.NailCurves.Select(c => c.NailingSource.PartInfo.Part.LookupParameter("Mark").AsString()));
        var line = result.NailCurves[1];
        Assert.Equal((true, 100.0, 2, true), (line.IsNailingLineByNailingLineFamily, Math.Round(line.Spacing * 304.8, 1), line.ToolIndex, line.AddNailOnEnd));
    }
}
