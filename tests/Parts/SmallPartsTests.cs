using System.ComponentModel;
using Autodesk.Revit.DB;
using WelteRex.BimCore.Services.ElementProviders;
using WelteRex.CommonControls.HelperClasses;
using WelteRex.ElementExtentions.StorageClasses;
using WelteRex.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.LoggingUtility.Enums;
using WelteRex.Revit.ExcelReader.Utils;
using WelteRex.Wpf.Preload;
using WelteRex.Wpf.Styles;
using Xunit;

namespace WelteRex.Tests.Parts;

public class SmallPartsTests
{
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    [Fact]
    public void ThemeRegistryHoldsCommonLightAndDarkResources()
    {
        var themes = new AvailableThemeResources();

        Assert.IsType<CommonTheme>(themes.CommonResources);
        Assert.IsType<LightTheme>(themes.ThemesResources[ThemeType.Light]);
        Assert.IsType<DarkTheme>(themes.ThemesResources[ThemeType.Dark]);
    }

    [Fact]
    public void JsonIsWrittenAndReadBackFromStringFileListAndUrl()
    {
        var path = Path.GetTempFileName();
        try
        {
            var json = JsonDeserializer<Sample>.Serialize(new Sample { Name = "stud", Count = 3 });
            File.WriteAllText(path, json);
            Assert.Equal("stud", JsonDeserializer<Sample>.DeserializeJson(json).Name);
            Assert.Equal(3, JsonDeserializer<Sample>.DeserializeJsonFromPath(path).Count);
            Assert.Equal("stud", JsonDeserializer<Sample>.DeserializeJsonFromUrl(new Uri(path).AbsoluteUri).Name);

            File.WriteAllText(path, JsonDeserializer<Sample>.Serialize(new[] { new Sample { Count = 1 }, new Sample { Count = 2 } }));
            Assert.Equal(new[] { 1, 2 }, JsonDeserializer<Sample>.DeserializeJsonFromPathList(path).Select(s => s.Count));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void BadJsonGivesDefaultButMissingFilesThrow()
    {
        var path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, "{ not json");
            Assert.Null(JsonDeserializer<Sample>.DeserializeJson("{ not json"));
            Assert.Null(JsonDeserializer<Sample>.DeserializeJsonFromUrl(new Uri(path).AbsoluteUri));
            Assert.ThrowsAny<Exception>(() => JsonDeserializer<Sample>.DeserializeJsonFromPath(path));
        }
        finally
        {
            File.Delete(path);
        }

        Assert.ThrowsAny<Exception>(() => JsonDeserializer<Sample>.DeserializeJsonFromUrl(new Uri(path).AbsoluteUri));
        Assert.Throws<FileNotFoundException>(() => JsonDeserializer<Sample>.DeserializeJsonFromPathList(path));
    }

    [Fact]
    public void InsertedElementsRegisterDeletesTheFirstPairOfAnElement()
    {
        var doc = new Document();
        Element wall = new Element(doc), window = new Element(doc), door = new Element(doc);
        var register = new InsertedElementData { Items = null };

        register.AddItem(wall, window);
        register.AddItem(wall, door);
        register.AddItem(new InsertedElementDataItem { RelatedElement = door, InsertedElement = window });
        register.Delete(window);

        Assert.Equal(new[] { (wall, door), (door, window) },
            register.Items.Select(i => (i.RelatedElement, i.InsertedElement)));
    }

    [Fact]
    public void ElementsProviderGivesTheElementsOfOneClass()
    {
        var doc = new Document();
        new Element(doc);
        var symbol = new FamilySymbol(doc);
        new Dimension(doc);

        Assert.Equal(new Element[] { symbol }, new ElementsProviderOfType(typeof(FamilySymbol)).Provide(doc));
    }

    [Fact]
    public void LoggingTypesAreDescribed()
    {
        var descriptions = Enum.GetValues(typeof(LoggingType)).Cast<LoggingType>()
            .Select(t => ((DescriptionAttribute) typeof(LoggingType).GetField(t.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description);

        Assert.Equal(new[] { "EMPTY", "DEBUG", "ERROR", "SOFT ERROR", "HARD ERROR" }, descriptions);
    }

    [Fact]
    public void EmptyCutPrecollectorHandsBackItsOwnList()
    {
        var precollector = new CutsPrecollectorEmpty();

        var cuts = precollector.CollectPossibleCuts(null, new List<FaceInfo>());

        Assert.Empty(cuts);
        Assert.Same(precollector.Cuts, cuts);
    }

    [Fact]
    public void PreloadingTheUiTypesThrowsNothing()
    {
        Assert.Null(Record.Exception(Preloader.Load));
    }

    [Fact]
    public void ArgumentValueIsReadThroughItsInterface()
    {
        IArgument<string> argument = new Argument<string>("sheet 1");

        Assert.Equal("sheet 1", argument.Value);
    }
}
