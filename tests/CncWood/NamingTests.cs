using Autodesk.Revit.DB;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig.NamingRules;
using Xunit;

namespace WelteRex.Tests.CncWood;

public class NamingTests
{
    [Fact]
    public void ANewConfigurationNamesFramesAndMembersFromTheirParametersOrTheDefault()
    {
        var doc = new Document();
        var docH = new DocumentContainer(doc);
        var host = new Element(doc);
        new Parameter(host, "Mark", "W-01");
        var material = new Element(doc) { Name = "C24" };
        var studType = new ElementType(doc);
        new Parameter(studType, "Framing Member Description", "Stud 45x145");
        var stud = new Element(doc);
        stud.ChangeTypeId(studType.Id);
        new Parameter(stud, "Structural Material", material.Id);
        new Parameter(stud, "Mark", "");

        var marking = new ExportConfiguration().MarkingConfig;
        var rule = marking.GetMarkingConfigForElementType(CNCElementType.Stud);

        Assert.Equal("W-01", marking.FrameMarkingRules.GenerateFrameName(host, "0", docH));
        Assert.Equal("W-01", marking.FrameMarkingRules.GenerateMarkName(host, "0", docH));
        Assert.Equal("0", marking.FrameMarkingRules.GenerateComponentName(material, "0", docH));
        Assert.Equal("C24", rule.GenerateMaterialName(stud, "0", docH));
        Assert.Equal("Stud 45x145", rule.GenerateMemberTypeName(stud, "0", docH));
        Assert.Equal("0", rule.GenerateMarkLabelName(stud, "0", docH));
        Assert.Equal("-", rule.GenerateSpeciesName(stud, "-", docH));
    }

    [Fact]
    public void ARuleJoinsThePartsValuesInOrderAndSkipsEmptyOnes()
    {
        var doc = new Document();
        var wall = new Element(doc);
        new Parameter(wall, "Level", "L1");
        new Parameter(wall, "Width", 0.5);
        var rule = new NamingRuleByParameter("Level", "Mark", "Width") { Separator = "-" };

        Assert.Equal("L1-0.5", rule.GetName(wall));

        var selection = ParameterDescriptor.CreateSelection(ParameterDescriptor.Collect(doc), new[] { "Width", "Phase", "Level" });

        Assert.Same(rule, NamingRuleByParameter.FillNamingPartsFromSelectedVm(null, rule));
        Assert.Equal(new[] { "Level", "Mark", "Width" }, rule.NamingParts);
        Assert.Equal(new[] { "Width", "Phase", "Level" }, NamingRuleByParameter.FillNamingPartsFromSelectedVm(selection, rule).NamingParts);
    }

    [Fact]
    public void AParameterIsFoundByGuidOrNameOnTheInstanceOrItsType()
    {
        var doc = new Document();
        var heightGuid = Guid.NewGuid();
        var type = new ElementType(doc);
        new Parameter(type, "Fire Rating", "EI30");
        var material = new Element(doc) { Name = "OSB" };
        var wall = new Element(doc);
        wall.ChangeTypeId(type.Id);
        new Parameter(wall, "Height", 2.5, heightGuid);
        new Parameter(wall, "Sheathing", material.Id);

        Assert.Equal(2.5, new ParameterInfo(heightGuid.ToString())[wall, false, false, false]);
        Assert.Equal(material.Id, new ParameterInfo("Sheathing")[wall, false, false, false]);
        Assert.Equal("OSB", new ParameterInfo("Sheathing")[wall, false, true, false]);
        Assert.Equal("EI30", new ParameterInfo("Fire Rating")[wall, true, false, false]);
        Assert.Null(new ParameterInfo("Fire Rating")[wall, false, false, false]);
        Assert.Equal("EI30", new ParameterInfo("Fire Rating")[wall, false, false, true]);
        Assert.Null(new ParameterInfo("Sheathing")[wall, true, false, true]);
    }
}
