using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using WelteRex.GeometryAnalyzer.Enums;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Impl;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Revit.FramingExtensions4D.Classes.Parts.PartAnalysis.CncNailing;
using Xunit;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The WUP export of wup-wall.json through the CNC export command, and the rules it rests on: the
/// components' lines and codes, their material index, and the operations each kind of cut gives.
/// </summary>
public class WupExportTests : CncExportTests
{
    private const double Mm = 304.8;

    private static XYZ P(double x, double y, double z) => new XYZ(x / Mm, y / Mm, z / Mm);

    /// <summary>A part 1000 x 60 x 160 named "A,1" with running index 7 in layer 2, its outline at the height z (mm).</summary>
    private static Component Part(ComponentType type, double z = 0) => new Component
    {
        TypeOfComponent = type,
        Length = 1000,
        Width = 60,
        Height = 160,
        Name = "A,1",
        index = 7,
        ParentLayer = new HostLayer { RecalculatedLayerIndex = 2 },
        CornerPoints = new BoundaryPointsByFrame
        {
            BottomLeft = P(10, 20, z), BottomCenter = P(30, 20, z), BottomRight = P(50, 20, z),
            TopRight = P(50, 80, z), TopCenter = P(30, 80, z), TopLeft = P(10, 80, z)
        }
    };

    private static FrameAnalyzerConfiguration Config(Action<FrameElementsConfig> change = null)
    {
        var config = new ExportConfiguration();
        change?.Invoke(config.FrameElementsConfig);
        return new FrameAnalyzerConfiguration(config);
    }

    private List<string> Export(CncType saw)
    {
        Assert.Equal(Result.Succeeded, Export(Open("wup-wall.json"), saw));
        return ReadLines("W1.wup");
    }

    [Fact]
    public void HomagWritesTheWallsMembersSheetsAndCutsToItsWupFile()
    {
        // Written under a culture whose decimal separator is a comma, as in Revit on a German system.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var lines = Export(CncType.Homag);
        CultureInfo.CurrentCulture = culture;
        Assert.Equal("ELM 3600,2500,175,W1;", lines[0]);
        Assert.Equal(new[] { "PLA1 1200,2500,15,2400,0,100,OSB/3 15,-160;", "PLA1 1200,2500,15,1200,0,100,OSB/3 15,-160;", "PLA1 1200,2500,15,0,0,100,OSB/3 15,-160;" }, lines.Skip(1).Take(3));
        // A member's line, then its operations: the plate's anchor hole, the stud's drilled hole,
        // the opening sawn round its outline, the notch milled across the stud.
        // The plate's end at the frame's left is mitred at 45 degrees across the frame; its hole is
        // measured from that end.
        Assert.Equal(new[] { "SG 0,160,0,60,90,135,4,3,0,0;", "BOY 16,3150,80,-60;" }, lines.Skip(lines.IndexOf("UG 3600,60,160,0,0,4,W1BP,0;") + 1).Take(2));
        Assert.Equal("BOY 25,1140,80,-60;", lines[lines.IndexOf("QS 2380,60,160,2940,60,7,W1S2,0;") + 1]);
        Assert.Equal(new[] { "PSG 1;", "PP 840,120,0,-60,211,0;", "PP 940,120,0,-60,211,0;", "PP 940,40,0,-60,211,0;", "PP 840,40,0,-60,211,0;", "PP 840,120,0,-60,211,0;" },
            lines.Skip(lines.IndexOf("QS 2380,60,160,2340,60,8,W1S3,0;") + 1).Take(6));
        Assert.Equal("FRY 1040,100,60,-20;", lines[lines.IndexOf("QS 2380,60,160,1140,60,9,W1S4,0;") + 1]);
        // The brace runs at an angle: a BT4 outlined by its end cuts.
        Assert.Equal("BT4 2580.73,65.2,160,2300,60,2230,60,1300,2440,1370,2440,11,W1B1,0;", lines.Last());
    }

    /// <summary>wup-wall.json's file for a Homag after the change to its elements.</summary>
    private List<string> ExportChanged(Action<JToken[]> change)
    {
        var path = Path.Combine(_folder, "wup-wall.json");
        var model = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "wup-wall.json")));
        change(model["elements"].ToArray());
        File.WriteAllText(path, model.ToString());
        Assert.Equal(Result.Succeeded, Export(new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path), CncType.Homag));
        return ReadLines("W1.wup");
    }

    private static void Members(JToken[] elements, Action<JToken> change) => elements.Where(e => (string)e["class"] == "FamilyInstance").ToList().ForEach(change);

    [Fact]
    public void ALayerWithoutPartsTakesNoIndexAndTheSheathingItsNailingValue()
    {
        // Edge lines 10 mm in on the sheathing next to the core, 40 mm on the next one out.
        SaveDefault(c => c.ExteriorSheathingNailing.ConfigItems.Single(i => i.NailingOffsetType == NailingLineOffsetType.SheatEnd).Values = [10 / Mm, 40 / Mm]);

        // A 3 mm insulation layer without parts between the sheathing and the frame.
        var lines = ExportChanged(elements => elements.Single(e => (string)e["key"] == "wt")["layers"][1] = new JObject { ["width"] = 3 / Mm, ["function"] = "Insulation" });

        Assert.Equal(("PLA1 1200,2500,15,2400,0,100,OSB/3 15,-161.5;", "NR 20,10,15,1180,10,15,150,1;"), (lines[1], lines[4]));
    }

    [Fact]
    public void AMembersOperationsAreMeasuredFromTheEndItIsPlacedByWhicheverWayItWasDrawn()
    {
        var lines = Export(CncType.Homag);

        Assert.Equal(lines, ExportChanged(elements => Members(elements, member => member["line"] = new JArray(member["line"].Reverse()))));
    }

    [Fact]
    public void AHorizontalMemberIsAPlateOnlyWhenItsDescriptionSaysSo()
    {
        // The bottom plate described as a blocking, the top plate as a header.
        var lines = ExportChanged(elements => Members(elements, member => member["parameters"]["Framing Member Description"] = member["parameters"]["Framing Member Description"].ToString().Replace("Bottom Plate", "Blocking").Replace("Top Plate", "Header")));

        Assert.Equal(new[] { "LS 3600,60,160,0,0,4,W1BP,0;", "LS 3600,60,160,0,2440,5,W1TP,0;" }, lines.Where(l => l.Contains("W1BP") || l.Contains("W1TP")));
    }

    [Fact]
    public void MembersStandingOnAPlateAreMarkedOnItWhenTheConfigurationAsks()
    {
        SaveDefault(c => c.MarkingConfig.StudsMarkingRules.CommonNamingRule.PrintMembersPositions = true);

        var lines = Export(CncType.SCMTaction);

        // The stud at the frame's left end stands 160 to 220 mm along the plate, across its 160 mm.
        Assert.Equal(new[] { "MPL 160,0,160,160,1,12;", "MPL 220,0,220,160,1,12;" }, lines.Skip(lines.IndexOf("UG 3600,60,160,0,0,4,W1BP,0;") + 3).Take(2));
    }

    [Fact]
    public void EachKindOfComponentWritesItsLine()
    {
        var sl = Config();
        var plx = Config(c => c.ExportAdditionalLayersAs = AdditionalLayersType.PLx);

        Assert.Equal("QS 1000,60,160,10,20,7,A.1,0;", Part(ComponentType.VerticalStud).ToString(sl));
        Assert.Equal("SLI2 1000,60,160,10,20,30,20,50,20,50,80,30,80,10,80,7,A.1,0;", Part(ComponentType.VerticalNailer).ToString(sl));
        Assert.Equal("PLI2 1000,60,160,10,20,7,A.1,0;", Part(ComponentType.VerticalNailer).ToString(plx));
        Assert.Equal("BT4 1000,60,160,10,20,50,20,50,80,10,80,7,A.1,0;", Part(ComponentType.VerticalBT).ToString(sl));
        Assert.Equal("BT6 1000,60,160,10,20,30,20,50,20,50,80,30,80,10,80,7,A.1,0;", Part(ComponentType.HorizontalBT).ToString(sl));
        Assert.Equal("BTn 1000,60,160,10,20,0,7,BTn;", Part(ComponentType.BTn).ToString(sl));
        Assert.Equal("MODUL 1000,60,160,10,20,A.1,0;", Part(ComponentType.Module).ToString(sl));
        Assert.Equal("ZN2 10,20,0,1000,60,160;", Part(ComponentType.ZN).ToString(sl));
        var hanger = Part(ComponentType.StructuralConnectionHanger);
        hanger.MarkingLabel = "H1";
        hanger.Width = 0;
        Assert.Equal("TXT A.1,H1,10,20,0,0;", hanger.ToString(sl));
    }

    [Fact]
    public void PartsBehindTheFramesBackAreOuterUnlessExportedInverted()
    {
        var config = Config();
        var inverted = Config(c => c.ExportInverted = true);

        Assert.Equal("PLI2", Part(ComponentType.Panel).ComponentTypeValue(config));
        Assert.Equal("PLA2", Part(ComponentType.Panel, -15).ComponentTypeValue(config));
        Assert.Equal("PLI2", Part(ComponentType.Panel, -15).ComponentTypeValue(inverted));
        Assert.Equal("SLA2", Part(ComponentType.HorizontalSiding, -15).ComponentTypeValue(config));
        Assert.Equal("PLA2", Part(ComponentType.HorizontalSiding, -15).ComponentTypeValue(Config(c => c.ExportAdditionalLayersAs = AdditionalLayersType.PLx)));
        Assert.Equal("SLA2", Part(ComponentType.HorizontalSiding, -15).ComponentTypeValue(Config(c => c.ExportAdditionalLayersAs = AdditionalLayersType.PLxExceptSidings)));
    }

    [Fact]
    public void TheMaterialIndexComesFromTheSheetsLayerMaterialElseFromTheKindOfPart()
    {
        var doc = Open("wup-wall.json");
        var osb = new FilteredElementCollector(doc).OfClass(typeof(Material)).Single(m => m.Name == "OSB/3 15");
        new Parameter(osb, "Material Index", 7);
        var host = new LayeredFrameParser(new BeamParser(new CutsPrecollector())).Parse(new CncFrame(new FilteredElementCollector(doc).OfType<Wall>().Single(), Config()));
        var paneling = host.ParsedLayers.OfType<ParsedLayerPaneling>().Single();

        var sheet = ComponentCreator.New(new DocumentContainer(doc)).CreateSheathing(paneling, paneling.Sheets[0], 2);

        Assert.Equal(7, sheet.ComponentIndexValue);
        Assert.Equal((100, 110, 1), (Part(ComponentType.Panel).ComponentIndexValue, Part(ComponentType.VerticalSiding).ComponentIndexValue, Part(ComponentType.VerticalNailer).MaterialIndex));
    }

    [Fact]
    public void EachKindOfCutGivesItsOperations()
    {
        var doc = Open("wup-wall.json");
        var config = Config(c => c.SeatCutOperationWupCommand = SeatCutOperationType.PAF);
        var host = new LayeredFrameParser(new BeamParser(new CutsPrecollector())).Parse(new CncFrame(new FilteredElementCollector(doc).OfType<Wall>().Single(), config));
        var layer = host.ParsedLayers.OfType<IParsedFramingLayer>().Single();
        var stud = layer.ParsedBeams.Single(b => b.ParsedBeam.BeamCNCPartNameOrId() == "W1S4");
        var bp = stud.ParsedBeam.BP;
        var analyzer = ComponentOperationsAnalyzer.New(new DocumentContainer(doc));
        List<ComponentOperation> Analyze(ICut cut) =>
            analyzer.Analyze(new Component { TypeOfComponent = ComponentType.VerticalStud }, stud.ParsedBeam, [cut], host, layer, false, config);
        string Kinds(ICut cut) => string.Join(" ", Analyze(cut).Select(o => o.OperationType));

        // The notch the model cuts, milled round its outline under the PAF setting.
        Assert.Equal("PAFRef PP PP PP PP PP", Kinds(stud.Cuts.Single()));
        // A hole wider than the drill's limit is milled too.
        // The start of the stud's front face, and the middle of its width there.
        var corner = bp.Left.Origin + bp.Front.Normal * (160 / Mm);
        var start = corner + bp.Top.Normal * (30 / Mm);
        Assert.Equal("PAFRef MP", Kinds(new DrillCut { Diameter = 40 / Mm, Radius = 20 / Mm, Depth = 60 / Mm, Position = CutPosition.Right, InsertionPoint = start + bp.Right.Normal * (500 / Mm), CutPositionPlane = bp.Front, crossMeasPlane1 = bp.Bottom }));
        Assert.Equal("PSGRef PP PP", Kinds(new LongitudinalSawingCut { Position = CutPosition.Right, SawLine = Line.CreateBound(start, start + bp.Right.Normal * (1000 / Mm)), ReferenceSide_X = bp.Left, ReferenceSide_Y = bp.Bottom, CutPositionPlane = bp.Front, Depth = 10 / Mm }));
        Assert.Equal("NR NR", Kinds(new NailingLineCut { NailingPoints = [start, start + bp.Right.Normal], NailedThickness = 15 / Mm, ToolID = 3 }));
        Assert.Equal("NRYA", Kinds(new NailingLineCut { Type = CutType.NailingPads, StartP = start, EndP = start + bp.Right.Normal }));
        var face = stud.ParsedBeam.Faces.First();
        Assert.Equal("SG", Kinds(new MachineOperation { Type = CutType.BirdsMouth, Position = CutPosition.Bottom, CutFaces = [face], InsertionPoint = start, Angle = Math.PI / 4, Bevel = Math.PI / 2 }));
        Assert.Equal("SG SG", Kinds(new VCutOperation { CutFaces = [face, face], ReferenceSide1 = CutPosition.Top, ReferenceSide2 = CutPosition.Bottom }));
        Assert.Equal("MPL MPL", Kinds(new LayoutPositionMarkCut { Position = CutPosition.Right, LeftLine = Line.CreateBound(corner + bp.Right.Normal, corner + bp.Right.Normal + bp.Top.Normal * (60 / Mm)), RightLine = Line.CreateBound(corner + bp.Right.Normal * 1.2, corner + bp.Right.Normal * 1.2 + bp.Top.Normal * (60 / Mm)) }));
        // A 12 mm cut-out in the stud's start sawn in 5 mm steps: passes at 0, 5 and 7 mm.
        var cutout = Analyze(new RectHoleCut { Type = CutType.RectangularOpeningOnEnd, EndCutPosition = CutPosition.Top, CutWidth = 12 / Mm, CutLenght = 50 / Mm, Bevel = Math.PI / 2, InsertionPoint = bp.Left.Origin + bp.Top.Normal * (6 / Mm), LeftSidePlane = bp.Bottom, RightSidePlane = bp.Top });
        Assert.Equal(new[] { 0.0, 5, 7 }, cutout.Select(o => o.lz));
        Assert.All(cutout, o => Assert.Equal("SG 0,0,{0},50,0,90,5,2,0,0;".Replace("{0}", o.lz.ToString()), o.ToString()));
    }
}
