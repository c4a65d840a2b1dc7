// Stands in for the Revit API: reads the stand-in's JSON model files into a document.
//
//   { "title": "…", "elements": [ {
//       "key": "W1",                       name other elements refer to this one by
//       "class": "Wall",                   Material, FamilySymbol, WallType, Wall, FamilyInstance or Part
//       "name": "…", "type": "key",        the element type (for instances and walls)
//       "layers": [ { "width": 0.04, "function": "Finish1", "material": "key" } ],   wall types, exterior first
//       "line": [[x,y,z],[x,y,z]],         location line (walls: along the middle of the base)
//       "height": 8, "flipped": false,     walls (exterior to the left of the line, +Y for one along +X, unless flipped)
//       "host": "key", "structuralType": "Column",   family instances
//       "host": "key", "layer": 0,                   parts: the host and its layer index
//       "extrusion": { "profile": [[x,y,z],…], "holes": [[[x,y,z],…]], "direction": [x,y,z], "distance": d },
//                                          a loop's corners in order; { "arc": [x,y,z] } between two
//                                          corners makes the edge between them an arc through that point
//       "parameters": { "Mark": "S1", "b": 0.125, "Excluded": false, "Structural Material": { "ref": "key" } }
//   } ] }
//
// Numbers are lengths in feet (or plain numbers); true/false are yes/no parameters.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.ApplicationServices;

internal static class ModelReader
{
    public static Document Read(Application application, string filePath)
    {
        var model = JObject.Parse(File.ReadAllText(filePath));
        var document = new Document(application)
        {
            PathName = Path.GetFullPath(filePath),
            Title = (string) model["title"] ?? Path.GetFileNameWithoutExtension(filePath)
        };
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            document.EpisodeId = new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Path.GetFileName(filePath))));
        }

        var byKey = new Dictionary<string, Element>();
        Element Find(JToken key) => key == null ? null : byKey[(string) key];

        foreach (JObject item in model["elements"])
        {
            var element = Create(document, item, Find);
            element.Name = (string) item["name"] ?? element.Name;
            if (item["line"] is JArray line && element.Location == null)
            {
                element.Location = new LocationCurve(Line.CreateBound(Point(line[0]), Point(line[1])));
            }

            if (item["extrusion"] is JObject extrusion)
            {
                element.Geometry.Add(Extrude(extrusion));
            }

            foreach (var parameter in (item["parameters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                new Parameter(element, parameter.Name, Value(parameter.Value, Find));
            }

            if (item["key"] != null)
            {
                byKey[(string) item["key"]] = element;
            }
        }

        return document;
    }

    private static Element Create(Document document, JObject item, Func<JToken, Element> find)
    {
        var type = find(item["type"]);
        switch ((string) item["class"])
        {
            case "Material":
                return new Material(document);
            case "FamilySymbol":
                return new FamilySymbol(document);
            case "WallType":
                var wallType = new WallType(document);
                wallType.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(
                    item["layers"].Select(l => new CompoundStructureLayer((double) l["width"],
                        (MaterialFunctionAssignment) Enum.Parse(typeof(MaterialFunctionAssignment), (string) l["function"]),
                        find(l["material"])?.Id ?? ElementId.InvalidElementId)).ToList()));
                return wallType;
            case "Wall":
                var wall = new Wall(document) { Name = type.Name, Flipped = (bool?) item["flipped"] ?? false };
                wall.ChangeTypeId(type.Id);
                var line = (JArray) item["line"];
                wall.Location = new LocationCurve(Line.CreateBound(Point(line[0]), Point(line[1])));
                wall.Geometry.Add(WallSolid(wall, (double) item["height"]));
                return wall;
            case "FamilyInstance":
                var instance = new FamilyInstance(document)
                {
                    Name = type?.Name ?? "",
                    Host = find(item["host"]),
                    StructuralType = item["structuralType"] == null
                        ? StructuralType.NonStructural
                        : (StructuralType) Enum.Parse(typeof(StructuralType), (string) item["structuralType"])
                };
                if (type != null)
                {
                    instance.ChangeTypeId(type.Id);
                }

                return instance;
            case "Part":
                var part = new Part(document, find(item["host"]).Id);
                new Parameter(part, Parameter.BuiltInNames[BuiltInParameter.DPART_LAYER_INDEX], (int) item["layer"]);
                return part;
            default:
                throw new InvalidDataException($"Unknown element class {item["class"]}.");
        }
    }

    /// <summary>The wall's box: its width across the location line, its height upwards.</summary>
    private static Solid WallSolid(Wall wall, double height)
    {
        var line = (Line) ((LocationCurve) wall.Location).Curve;
        var half = wall.Orientation * (wall.Width / 2);
        XYZ start = line.GetEndPoint(0), end = line.GetEndPoint(1);
        return GeometryCreationUtilities.CreateExtrusionGeometry(
            new List<CurveLoop> { Loop(new[] { start - half, end - half, end + half, start + half }) }, XYZ.BasisZ, height);
    }

    private static Solid Extrude(JObject extrusion)
    {
        var loops = new List<CurveLoop> { Loop(extrusion["profile"]) };
        loops.AddRange((extrusion["holes"] as JArray ?? new JArray()).Select(Loop));
        return GeometryCreationUtilities.CreateExtrusionGeometry(loops, Point(extrusion["direction"]), (double) extrusion["distance"]);
    }

    private static CurveLoop Loop(JToken loop)
    {
        var items = loop.ToList();
        var corners = items.Where(i => i is JArray).Select(Point).ToList();
        var curves = new List<Curve>();
        for (int i = 0, corner = 0; i < items.Count; i++)
        {
            if (items[i] is not JArray)
            {
                continue;
            }

            XYZ start = corners[corner], end = corners[++corner % corners.Count];
            curves.Add(items[(i + 1) % items.Count] is JObject arc
                ? Arc.Create(start, end, Point(arc["arc"]))
                : Line.CreateBound(start, end));
        }

        return CurveLoop.Create(curves);
    }

    private static CurveLoop Loop(IList<XYZ> points) =>
        CurveLoop.Create(points.Select((p, i) => (Curve) Line.CreateBound(p, points[(i + 1) % points.Count])).ToList());

    private static XYZ Point(JToken point) => new XYZ((double) point[0], (double) point[1], (double) point[2]);

    private static object Value(JToken value, Func<JToken, Element> find)
    {
        switch (value.Type)
        {
            case JTokenType.String:
                return (string) value;
            case JTokenType.Boolean:
                return (bool) value;
            case JTokenType.Object:
                return find(value["ref"]).Id;
            default:
                return (double) value;
        }
    }
}
