// Stands in for the Revit API: the application, which opens model documents.
namespace Autodesk.Revit.ApplicationServices;

public class Application
{
    /// <summary>In feet.</summary>
    public double ShortCurveTolerance => 1.0 / 256;
}
