using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;

namespace WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;

public static class ParsedLayerPartsExtensions
{
    /// <summary>
    /// The parts the sheets of the layer are made of.
    /// </summary>
    public static List<Element> LayerParts(this ParsedLayerPaneling layer)
    {
        return layer?.Sheets?.Select(s => s.E).Where(e => e != null).ToList() ?? new List<Element>();
    }
}
