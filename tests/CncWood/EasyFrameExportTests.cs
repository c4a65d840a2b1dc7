using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using EasyFrameEzf.EasyFrameEzf;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;
using Ezx = WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrameEzx.EasyFrameEzx;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The EasyFrame and WoodStudio exports of the CNC export command.
/// </summary>
public class EasyFrameExportTests : CncExportTests
{
    private Result Export(string model, CncType saw, params string[] marks)
    {
        var doc = Open(model);
        return Export(doc, saw, new FilteredElementCollector(doc)
            .Where(e => marks.Contains(e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString())));
    }

    private List<string> Written(string extension) =>
        Directory.GetFiles(_folder, "*" + extension).Select(Path.GetFileName).OrderBy(n => n).ToList();

    private T Read<T>(string file)
    {
        using var stream = File.OpenRead(Path.Combine(_folder, file));
        return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    private static List<(double, double)> Points(List<PlotPoint> points) => points.Select(p => (p.X, p.Y)).ToList();

    [Fact]
    public void EasyFrameWritesAFilePerFrameWithItsMembersAndConnections()
    {
        Assert.Equal(Result.Succeeded, Export("two-walls.json", CncType.Easyframe));

        Assert.Equal(new[] { "W1.ezf", "W2.ezf" }, Written(".ezf"));
        var job = Read<Batch>("W1.ezf").Jobs.Single();
        Assert.Equal("W1", job.JobName);
        var parts = job.Bundles.Single().BuildingComponents.Single().Parts;
        Assert.Equal(new[] { "W1BP", "W1TP", "W1S1", "W1S2", "W1S3", "W1S4", "W1B1", null }, parts.Select(p => p.PartId));

        var stud = parts[3];
        Assert.Equal(("SPF No.2", "Stud", 6, true), (stud.Material, stud.PartTypeName, stud.FamilyTypeId, stud.CutMe));
        Assert.Equal((1.5, 3.5, 93.0), (stud.Thickness, stud.Width, stud.ComponentLength));
        Assert.Equal(new[] { (96.75, 94.5), (96.75, 1.5), (95.25, 1.5), (95.25, 94.5) }, Points(stud.ElevationPoints));
        Assert.Equal(new[] { (96.75, -4.0), (95.25, -4.0), (95.25, -0.5), (96.75, -0.5) }, Points(stud.PlanviewPoints));
        Assert.Equal(new[] { (56.5, 94.5), (90.0, 1.5), (87.5, 1.5), (54.0, 94.5) }, Points(parts[6].ElevationPoints));

        var holdDown = parts[7];
        Assert.Equal(("Hold Down", false), (holdDown.PartTypeName, holdDown.CutMe));
        Assert.Equal(new[] { (142.5, 1.5), (139.5, 1.5), (139.5, 11.5), (142.5, 11.5) }, Points(holdDown.ElevationPoints));
    }

    [Fact]
    public void WoodStudioWritesEzxPartsWithConnectionDiametersAndPlanViewFromZero()
    {
        Assert.Equal(Result.Succeeded, Export("two-walls.json", CncType.WoodStudio, "W1"));

        Assert.Equal(new[] { "W1.ezx" }, Written(".ezx"));
        var parts = Read<Ezx.EasyFrameData>("W1.ezx").ArrayOfEzxPart;
        Assert.Equal(8, parts.Count);
        Assert.All(parts, p => Assert.Equal(("W1", "W1"), (p.JobName, p.PackageName)));
        Assert.Equal(0, parts.Take(7).SelectMany(p => p.PlanviewPoints).Min(p => p.Y));
        Assert.Equal(new[] { 0, 0, 3.5, 3.5 }, parts[0].PlanviewPoints.Select(p => p.Y));

        var holdDown = parts[7].Optionals;
        Assert.Equal((true, 0.75), (holdDown.DoNotCut, holdDown.Diameter));
        Assert.False(parts[0].Optionals.ShouldSerializeDiameter());
    }

    [Fact]
    public void OnlyFramingLayersAndTheirConnectionsAreExported()
    {
        Assert.Equal(Result.Succeeded, Export("layers.json", CncType.Easyframe));

        var parts = Read<Batch>("W.ezf").Jobs.Single().Bundles.Single().BuildingComponents.Single().Parts;
        Assert.Equal(new[] { "PLATE", "C-FRAMING" }, parts.Select(p => p.PartId ?? p.PartTypeName));
    }

    [Fact]
    public void AFrameWithoutPartsWritesNothing()
    {
        Assert.Equal(Result.Failed, Export("stations.json", CncType.Easyframe, "W4"));

        Assert.Empty(Written(".ezf"));
    }

    [Fact]
    public void ACustomFolderIsExportedIntoAndAnEmptyOneIsReportedMissing()
    {
        var custom = Path.Combine(_folder, "cnc");
        Directory.CreateDirectory(custom);
        SaveDefault(c =>
        {
            c.ExportPersistanceConfig.UseProjectFileDirectory = false;
            c.ExportPersistanceConfig.CustomDirectory = custom;
        });
        Assert.Equal(Result.Succeeded, Export("two-walls.json", CncType.Easyframe, "W1"));

        Assert.Equal(new[] { "W1.ezf" }, Directory.GetFiles(custom).Select(Path.GetFileName));
        Assert.Empty(Written(".ezf"));

        SaveDefault(c => c.ExportPersistanceConfig.UseProjectFileDirectory = false);
        Assert.Equal(Result.Failed, Export("two-walls.json", CncType.Easyframe, "W1"));

        Assert.StartsWith("The export folder is missing", _message);
    }

    [Fact]
    public void FramesAreJoinedInOneFileOrSplitByAHostParameter()
    {
        SaveDefault(c => c.AssemblyStationConfig.JointToOneFile = true);
        Assert.Equal(Result.Succeeded, Export("stations.json", CncType.Easyframe, "W1", "W2", "W3", "W4"));

        Assert.Equal(new[] { "W1_W2_W3_W4.ezf" }, Written(".ezf"));
        var job = Read<Batch>("W1_W2_W3_W4.ezf").Jobs.Single();
        Assert.Equal("W1_W2_W3_W4", job.JobName);
        Assert.Equal(new[] { "W1", "W2", "W3" }, job.Bundles.Select(b => b.BundleName));

        File.Delete(Path.Combine(_folder, "W1_W2_W3_W4.ezf"));
        SaveDefault(c =>
        {
            c.AssemblyStationConfig.JointToOneFile = true;
            c.FileNamingConfigByParams.SplitByParameterGuid = "Assembly Station";
        });
        Assert.Equal(Result.Succeeded, Export("stations.json", CncType.Easyframe, "W1", "W2", "W3", "W4"));

        Assert.Equal(new[] { "W1_W3.ezf", "W2.ezf" }, Written(".ezf"));
        Assert.Equal(new[] { "W1", "W3" }, Read<Batch>("W1_W3.ezf").Jobs.Single().Bundles.Select(b => b.BundleName));
    }
}
