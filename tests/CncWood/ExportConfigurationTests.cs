using Autodesk.Revit.DB;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CommonControls.UI.TreeConfiguration.Configuration;
using WelteRex.ElementUtils.StorageClasses;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using WelteRex.Utilities.FileUtils;
using Xunit;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The export configuration jobs, called as MainExportConfigManager calls them, on the user's
/// application data pointed at a temporary folder.
/// </summary>
public class ExportConfigurationTests : IDisposable
{
    private const string DefaultName = "Default Configuration";

    private readonly string _appData = Path.Combine(Path.GetTempPath(), "welterex-" + Guid.NewGuid().ToString("N"));
    private readonly string _previousAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly string _path;

    public ExportConfigurationTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
        _path = ExportConfigRepository.GetPath();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previousAppData);
        if (Directory.Exists(_appData))
        {
            Directory.Delete(_appData, true);
        }
    }

    /// <summary>The manager's constructor: a predefined default when nothing is saved.</summary>
    private ExportConfigRepository Open()
    {
        var repository = new ExportConfigRepository(_path);
        if (repository.Configurations.Count() == 0)
        {
            new ExportConfiguration { IsPredefinedConfig = true, ConfigurationName = DefaultName }.Persist(DefaultName);
            repository.ReLoad();
        }

        return repository;
    }

    private void SaveAs(ExportConfiguration selected, string name)
    {
        selected.Persist(name);
        var copy = ExportConfigRepository.Get(name);
        try
        {
            Path.Combine(_path, copy.ConfigurationName.Replace(" ", ""))
                .CopyDirectoryAndSubDirectories(Path.Combine(_path, name.Replace(" ", "")), true);
        }
        catch (DirectoryNotFoundException)
        {
        }

        copy.ConfigurationName = name;
        copy.GUID = Guid.NewGuid().ToString();
        copy.IsPredefinedConfig = false;
        copy.Persist();
    }

    [Fact]
    public void OpeningWithNothingSavedSavesThePredefinedDefaultUnderTheUsersApplicationData()
    {
        var repository = Open();

        Assert.StartsWith(_appData, _path);
        Assert.True(File.Exists(ConfigFiles.GetPath(_path, DefaultName)));
        var config = Assert.Single(repository.GetConfigBaseInfo(false));
        Assert.Equal(DefaultName, config.ConfigurationName);
        Assert.True(config.IsPredefinedConfig);
        Assert.Equal(config.GUID, Assert.Single(Open().Configurations).GUID);
    }

    [Fact]
    public void SaveAsMakesAnIndependentCopyWithItsFolderAndANewGuid()
    {
        var repository = Open();
        var selected = repository.GetConfigBaseInfo(false).Single();
        Directory.CreateDirectory(Path.Combine(_path, "DefaultConfiguration", "Layouts"));
        File.WriteAllText(Path.Combine(_path, "DefaultConfiguration", "Layouts", "Stations.json"), "{}");

        selected.AssemblyStationConfig.JointToOneFile = true;
        selected.Persist();
        selected.Persist("Walls A");
        Assert.Equal(DefaultName, selected.ConfigurationName);
        SaveAs(selected, "Walls A");
        repository.ReLoad();

        var configs = repository.GetConfigBaseInfo(false);
        Assert.Equal(new[] { DefaultName, "Walls A" }, configs.Select(c => c.ConfigurationName));
        var source = configs[0];
        var copy = configs[1];
        Assert.Equal(selected.GUID, source.GUID);
        Assert.True(source.IsPredefinedConfig);
        Assert.NotEqual(source.GUID, copy.GUID);
        Assert.False(copy.IsPredefinedConfig);
        Assert.True(copy.AssemblyStationConfig.JointToOneFile);
        Assert.True(File.Exists(Path.Combine(_path, "WallsA", "Layouts", "Stations.json")));
        Assert.NotSame(configs[0], repository.GetConfigBaseInfo(false)[0]);
    }

    [Fact]
    public void RenameKeepsTheGuidAndDeleteDropsTheConfigurationButNotItsFolder()
    {
        var repository = Open();
        SaveAs(repository.Configurations.Single(), "Walls A");
        Directory.CreateDirectory(Path.Combine(_path, "WallsA"));
        File.WriteAllText(Path.Combine(_path, "WallsA", "Notes.txt"), "kept");
        repository.ReLoad();
        var selected = repository.GetConfigBaseInfo(false).Single(c => c.ConfigurationName == "Walls A");

        Path.Combine(_path, "WallsA").CopyDirectoryAndSubDirectories(Path.Combine(_path, "WallsB"), true);
        ConfigFiles.Delete(_path, selected.ConfigurationName);
        selected.ConfigurationName = "Walls B";
        selected.Persist();
        repository.ReLoad();

        var renamed = repository.GetConfigBaseInfo(false).Single(c => c.ConfigurationName != DefaultName);
        Assert.Equal("Walls B", renamed.ConfigurationName);
        Assert.Equal(selected.GUID, renamed.GUID);
        Assert.Equal("kept", File.ReadAllText(Path.Combine(_path, "WallsB", "Notes.txt")));

        ConfigFiles.Delete(_path, "Walls B");
        repository.ReLoad();

        Assert.Equal(DefaultName, Assert.Single(repository.Configurations).ConfigurationName);
        Assert.Null(ExportConfigRepository.Get("Walls B"));
        Assert.True(Directory.Exists(Path.Combine(_path, "WallsB")));
    }

    [Fact]
    public void TheDefaultRecordFindsItsConfigurationAgainByGuid()
    {
        var repository = Open();
        Assert.Null(repository.GetDefaultConfig());

        SaveAs(repository.Configurations.Single(), "Walls A");
        repository.ReLoad();
        repository.DefaultConfigInfo.ConfigurationName = "Walls A";
        repository.DefaultConfigInfo.Persist();

        var reopened = new ExportConfigRepository(_path);
        var listed = reopened.GetConfigBaseInfo(false);
        var chosen = listed.Find(c => c.GUID == reopened.GetDefaultConfig().Item.GUID);
        Assert.Equal("Walls A", reopened.DefaultConfigInfo.ConfigurationName);
        Assert.Equal("Walls A", chosen.ConfigurationName);
        Assert.Equal(2, listed.Count);
    }

    [Fact]
    public void TheSettingsTheExportReadsSurviveSaveAndReloadWithoutTheirDefaults()
    {
        var config = Open().Configurations.Single();
        config.AssemblyStationConfig.JointToOneFile = true;
        config.FrameElementsConfig.OnlyMarking = true;
        config.FileNamingConfigByParams.SplitByParameterGuid = "Level";
        config.FileNamingConfigByParams.FileNamingByParams.NamingParts = new List<string> { "Level", "Mark" };
        config.ExportPersistanceConfig.UseProjectFileDirectory = false;
        config.ExportPersistanceConfig.CustomDirectory = @"C:\Cnc";
        config.MarkingConfig.ElementTypeMarkingRules[CNCElementType.Plate] = new CNCMarkingRule();
        config.MarkingConfig.ElementTypeMarkingRules[CNCElementType.Plate].SpeciesNamingRule.NamingParts = new List<string> { "Grade" };
        config.Persist();

        var loaded = ExportConfigRepository.Get(DefaultName);

        Assert.True(loaded.AssemblyStationConfig.JointToOneFile);
        Assert.True(loaded.FrameElementsConfig.OnlyMarking);
        Assert.Equal("Level", loaded.FileNamingConfigByParams.SplitByParamInfo.P);
        Assert.Equal(new[] { "Level", "Mark" }, loaded.FileNamingConfigByParams.FileNamingByParams.NamingParts);
        Assert.Equal(new[] { "Mark" }, loaded.MarkingConfig.FrameMarkingRules.FrameNamingRule.NamingParts);
        Assert.False(loaded.ExportPersistanceConfig.UseProjectFileDirectory);
        Assert.Equal(@"C:\Cnc", loaded.ExportPersistanceConfig.CustomDirectory);
        Assert.Equal(new[] { "Grade" }, loaded.MarkingConfig.GetMarkingConfigForElementType(CNCElementType.Plate).SpeciesNamingRule.NamingParts);
        Assert.Equal(new[] { "Species" }, loaded.MarkingConfig.GetMarkingConfigForElementType(CNCElementType.Stud).SpeciesNamingRule.NamingParts);
    }
}
