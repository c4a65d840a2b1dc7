// Plays Revit's part for the add-in on a machine without Revit: reads the add-in manifest, starts
// the application, opens a model through the Revit stand-in, selects elements by their Mark and
// runs the named command.
//
//   mono WelteRexExample.exe [--settings file] model.json CommandClass [Mark ...]
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

var arguments = args.ToList();
var settings = arguments.IndexOf("--settings");
if (settings >= 0)
{
    Environment.SetEnvironmentVariable("WELTEREX_SETTINGS", Path.GetFullPath(arguments[settings + 1]));
    arguments.RemoveRange(settings, 2);
}

if (arguments.Count < 2)
{
    Console.WriteLine("usage: WelteRexExample.exe [--settings file] model.json CommandClass [Mark ...]");
    return 2;
}

var folder = AppDomain.CurrentDomain.BaseDirectory;
var addIns = XDocument.Load(Path.Combine(folder, "WelteRex.addin")).Root.Elements("AddIn").ToList();
Assembly Load(XElement addIn) => Assembly.LoadFrom(Path.Combine(folder, (string) addIn.Element("Assembly")));
object Create(XElement addIn) => Load(addIn).CreateInstance((string) addIn.Element("FullClassName"));

var controlled = new UIControlledApplication();
foreach (var addIn in addIns.Where(a => (string) a.Attribute("Type") == "Application"))
{
    Console.WriteLine($"{addIn.Element("FullClassName").Value}.OnStartup: {((IExternalApplication) Create(addIn)).OnStartup(controlled)}");
}

var revit = new Autodesk.Revit.ApplicationServices.Application();
var document = revit.OpenDocumentFile(arguments[0]);
var uiDocument = new UIDocument(document);
var marks = arguments.Skip(2).ToList();
uiDocument.Selection.SetElementIds(new FilteredElementCollector(document)
    .Where(e => marks.Contains(e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString()))
    .Select(e => e.Id).ToList());

var command = addIns.FirstOrDefault(a => (string) a.Attribute("Type") == "Command"
                                          && ((string) a.Element("FullClassName")).Split('.').Last() == arguments[1]);
if (command == null)
{
    Console.WriteLine($"{arguments[1]} is not a command of the add-in.");
    return 2;
}

var message = "";
var result = ((IExternalCommand) Create(command)).Execute(
    new ExternalCommandData(new UIApplication(revit) { ActiveUIDocument = uiDocument }), ref message, new ElementSet());
Console.WriteLine($"{command.Element("FullClassName").Value}: {result}");
Console.WriteLine(message);
return result == Result.Succeeded ? 0 : 1;
