// Stands in for the Revit API: the application, which opens model documents. A model file is the
// stand-in's own JSON: a title and a list of elements, each with a key other elements refer to
// it by, its class, name, type, host, location line, parameters and geometry as extrusions (all
// lengths in feet). See ModelReader for the fields.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices;

public class Application
{
    /// <summary>In feet.</summary>
    public double ShortCurveTolerance => 1.0 / 256;

    public Document OpenDocumentFile(string filePath) => ModelReader.Read(this, filePath);
}
