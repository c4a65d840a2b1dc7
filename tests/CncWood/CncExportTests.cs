using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using WelteRex.CncWood.Commands;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.ElementExtentions;
using WelteRex.ElementExtentions.StorageClasses.CNC.DataClasses;

namespace WelteRex.Tests.CncWood;

/// <summary>
/// The CNC export command on models of the Revit stand-in, with the user's application data in a
/// temporary folder; the models are copied into it from Data and the files are written beside them.
/// </summary>
public abstract class CncExportTests : IDisposable
{
    protected readonly string _folder = Path.Combine(Path.GetTempPath(), "welterex-" + Guid.NewGuid().ToString("N"));
    protected string _message = "";
    private readonly string _previousAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly CncType _previousSaw = Core.SawType;

    protected CncExportTests()
    {
        Directory.CreateDirectory(_folder);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_folder, "config"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previousAppData);
        Core.SawType = _previousSaw;
        Directory.Delete(_folder, true);
    }

    protected Document Open(string model)
    {
        var path = Path.Combine(_folder, model);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", model), path, true);
        return new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
    }

    /// <summary>The model opened with its JSON changed as given.</summary>
    protected Document Open(string model, Action<JObject> change)
    {
        Open(model);
        var path = Path.Combine(_folder, model);
        var json = JObject.Parse(File.ReadAllText(path));
        change(json);
        File.WriteAllText(path, json.ToString());
        return new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
    }

    /// <summary>Saves a configuration as the user's default, changed as the test needs.</summary>
    protected static void SaveDefault(Action<ExportConfiguration> change)
    {
        var config = new ExportConfiguration { ConfigurationName = "Test" };
        change?.Invoke(config);
        config.Persist();
        var repository = new ExportConfigRepository(ExportConfigRepository.GetPath());
        repository.DefaultConfigInfo.ConfigurationName = config.ConfigurationName;
        repository.DefaultConfigInfo.Persist();
    }

    /// <summary>Runs the command for the machine on the selected elements (none: the command's own choice).</summary>
    protected Result Export(Document doc, CncType saw, IEnumerable<Element> selection = null)
    {
        var uiDocument = new UIDocument(doc);
        uiDocument.Selection.SetElementIds((selection ?? []).Select(e => e.Id).ToList());
        Core.SawType = saw;
        return new CncExportCommand().Execute(
            new ExternalCommandData(new UIApplication(doc.Application) { ActiveUIDocument = uiDocument }), ref _message, new ElementSet());
    }

    protected List<string> ReadLines(string file) => File.ReadAllLines(Path.Combine(_folder, file)).ToList();
}
