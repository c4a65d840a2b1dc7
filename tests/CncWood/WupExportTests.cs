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

    /// <summary>The lines Homag's export writes for wup-wall.json changed as given.</summary>
    private List<string> Export(Action<JObject> change)
    {
        Assert.Equal(Result.Succeeded, Export(Open("wup-wall.json", change), CncType.Homag));
        return ReadLines("W1.wup");
    }

    /// <summary>Gives the member the profile: its corners in mm, an arc's middle as {"arc": [x, y, z]} between two.</summary>
    private static void Reshape(JObject model, string mark, string profile)
    {
        var corners = JArray.Parse(profile);
        foreach (var value in corners.Descendants().OfType<JValue>())
        {
            value.Value = (double)value / Mm;
        }

        model["elements"].Single(e => (string)e["parameters"]?["Mark"] == mark)["extrusion"]["profile"] = corners;
    }

    /// <summary>The member's line and its operations' lines, one string.</summary>
    private static string Member(List<string> lines, string mark) =>
        string.Join(" ", lines.SkipWhile(l => !l.Contains($",{mark},")).TakeWhile((l, i) => i == 0 || !l.Contains(",W1")));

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
        // Each member's line, then its operations; square ends give none. The plate's end at the
        // frame's left is mitred at 45 degrees across the frame; its hole is measured from that end.
        Assert.Equal("UG 3600,60,160,0,0,4,W1BP,0; SG 0,160,0,60,90,135,4,3,0,0; BOY 16,3150,80,-60;", Member(lines, "W1BP"));
        // An end lap 100 mm long and 30 deep from the top: sawn into the end in 5 mm passes.
        Assert.Equal("OG 3600,60,160,0,2440,5,W1TP,0; " + string.Join(" ", new[] { 30, 35, 40, 45, 50, 55 }.Select(z => $"SG 0,0,{z},100,0,90,5,2,0,0;")), Member(lines, "W1TP"));
        // A V notch 40 mm wide and 20 deep: each face sawn from the stud's side to the V's centre.
        Assert.Equal("QS 2380,60,160,3540,60,6,W1S1,0; SG 1420,80,0,20,135,90,1,2,0,0; SG 1460,80,0,20,45,90,1,2,0,0;", Member(lines, "W1S1"));
        // A back tapered by 20 mm over the length: sawn along the taper through the stud; its hole drilled.
        Assert.Equal("QS 2380,60,160,2940,60,7,W1S2,0; PSG 1; PP 0,0,0,-60,211,90; PP 2380,20,0,-60,211,90; BOY 25,1140,80,-60;", Member(lines, "W1S2"));
        Assert.Equal("QS 2380,60,160,2340,60,8,W1S3,0; PSG 1; PP 840,120,0,-60,211,0; PP 940,120,0,-60,211,0; PP 940,40,0,-60,211,0; PP 840,40,0,-60,211,0; PP 840,120,0,-60,211,0;", Member(lines, "W1S3"));
        Assert.Equal("QS 2380,60,160,1140,60,9,W1S4,0; FRY 1040,100,60,-20;", Member(lines, "W1S4"));
        // A slot 25 mm wide and 100 deep in the top end: 5 mm passes from 68 mm off the back, the last at its far wall.
        Assert.Equal("QS 2380,60,160,160,60,10,W1S5,0; " + string.Join(" ", new[] { 68, 73, 78, 83, 88 }.Select(z => $"SG 2380,0,{z},100,90,90,6,1,0,1;")), Member(lines, "W1S5"));
        // The brace runs at an angle: a BT4 outlined by its end cuts; a bird's mouth in its lower
        // side, a plumb face and a level seat, sawn face by face.
        Assert.Equal("BT4 2580.73,65.2,160,2300,60,2230,60,1300,2440,1370,2440,11,W1B1,0; SG 536.53,0,-80,21.84,158.66,90,1,2,0,0; SG 600.94,0,-80,21.84,68.66,90,1,2,0,0;", Member(lines, "W1B1"));
        // A header (a beam, but no plate) arched 30 mm up along its underside: milled along the arc,
        // in the frame's coordinates.
        Assert.Equal("LS 540,160,160,2400,1981.2,12,W1H1,0; PAF 2; PP 2940,1981.2,0,-160,211,0; KB 2670,2011.2,0,1230,2,0,211,0; KB 2400,1981.2,0,1230,2,0,211,0;", Member(lines, "W1H1"));
        // A sill's top sloping 20 mm down to its front: sawn along it from the front.
        Assert.Equal("LS 920,60,160,220,1000,13,W1N1,0; SG 0,20,-160,160,0,82.87,2,3,0,0;", Member(lines, "W1N1"));
    }

    [Fact]
    public void ALayerWithoutPartsTakesNoIndexAndTheSheathingItsNailingValue()
    {
        // Edge lines 10 mm in on the sheathing next to the core, 40 mm on the next one out.
        SaveDefault(c => c.ExteriorSheathingNailing.ConfigItems.Single(i => i.NailingOffsetType == NailingLineOffsetType.SheatEnd).Values = [10 / Mm, 40 / Mm]);

        // A 3 mm insulation layer without parts between the sheathing and the frame.
        var lines = Export(model => model["elements"].Single(e => (string)e["key"] == "wt")["layers"][1] = new JObject { ["width"] = 3 / Mm, ["function"] = "Insulation" });

        Assert.Equal(("PLA1 1200,2500,15,2400,0,100,OSB/3 15,-161.5;", "NR 20,10,15,1180,10,15,150,1;"), (lines[1], lines[4]));
    }

    [Fact]
    public void AMembersOperationsAreMeasuredFromTheEndItIsPlacedByWhicheverWayItWasDrawn()
    {
        var lines = Export(CncType.Homag);

        Assert.Equal(lines, Export(model =>
        {
            foreach (var member in model["elements"].Where(e => (string)e["class"] == "FamilyInstance"))
            {
                member["line"] = new JArray(member["line"].Reverse());
            }
        }));
    }

    [Fact]
    public void APointedEndIsOneVCutOnAStudButStaysTheEndCutsAnAngledMemberIsOutlinedBy()
    {
        var lines = Export(model =>
        {
            Reshape(model, "W1S1", "[[0,-87.5,60],[60,-87.5,60],[60,-87.5,2410],[30,-87.5,2440],[0,-87.5,2410]]");
            Reshape(model, "W1B1", "[[1300,-87.5,60],[1370,-87.5,60],[2300,-87.5,2440],[2265,-87.5,2480],[2230,-87.5,2440]]");
        });

        // The stud's top pointed 30 mm high: each face sawn from its side, 30 mm in to the point.
        Assert.Equal("QS 2380,60,160,3540,60,6,W1S1,0; SG 2350,80,0,30,135,90,1,2,0,0; SG 2350,80,0,30,45,90,3,2,0,0;", Member(lines, "W1S1"));
        // The brace's top pointed: two end cuts its outline is drawn from, no cut of their own.
        Assert.Matches("^BT4 [^;]*,W1B1,0;$", Member(lines, "W1B1"));
    }

    [Fact]
    public void ASkewSlotIsSawnAlongItsWallsNotAsEndCuts()
    {
        // The slot's walls lean 10 mm towards the front over its depth.
        var lines = Export(model => Reshape(model, "W1S5", "[[3380,-87.5,60],[3380,72.5,60],[3380,72.5,2440],[3380,4.5,2440],[3380,14.5,2340],[3380,-9.5,2340],[3380,-19.5,2440],[3380,-87.5,2440]]"));

        // Passes 5 mm apart across the walls, at 84.29 degrees to the end, placed where they reach the bottom.
        Assert.Equal("QS 2380,60,160,160,60,10,W1S5,0; " + string.Join(" ", new[] { "78", "83.02", "88.05", "93.07", "96.98" }.Select(z => $"SG 2380,0,{z},100,84.29,90,6,2,0,1;")), Member(lines, "W1S5"));
    }

    [Fact]
    public void AGrooveAlongAMemberIsSawnAlongItsWallsFromTheSideItOpensOn()
    {
        // The sill grooved along its underside, 15 mm wide and 15 deep, its walls 67.5 and 82.5 mm off its back.
        var lines = Export(model => Reshape(model, "W1N1", "[[2460,-87.5,1000],[2460,-20,1000],[2460,-20,1015],[2460,-5,1015],[2460,-5,1000],[2460,72.5,1000],[2460,72.5,1040],[2460,-87.5,1060]]"));

        Assert.Equal("LS 920,60,160,220,1000,13,W1N1,0; SG 0,92.5,-67.5,15,0,90,3,1,0,0; SG 0,77.5,-82.5,15,0,90,3,1,0,0; SG 0,20,-160,160,0,82.87,2,3,0,0;", Member(lines, "W1N1"));
    }

    [Fact]
    public void AnArchedEdgeIsMilledWithTheFacesJoiningItFromOneEndOfItsOutline()
    {
        // The header's arch springs from steps 20 mm high, 100 mm in from its ends.
        var lines = Export(model => Reshape(model, "W1H1", """[[660,-87.5,1981.2],[760,-87.5,1981.2],[760,-87.5,2001.2],{"arc":[930,-87.5,2031.2]},[1100,-87.5,2001.2],[1100,-87.5,1981.2],[1200,-87.5,1981.2],[1200,-87.5,2141.2],[660,-87.5,2141.2]]"""));

        Assert.Equal("LS 540,160,160,2400,1981.2,12,W1H1,0; PAF 2; PP 2500,1981.2,0,-160,211,0; PP 2500,2001.2,0,-160,211,0; KB 2670,2031.2,0,496.67,2,0,211,0; KB 2840,2001.2,0,496.67,2,0,211,0; PP 2840,1981.2,0,-160,211,0;", Member(lines, "W1H1"));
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
