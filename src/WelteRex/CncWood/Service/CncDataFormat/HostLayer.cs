using Autodesk.Revit.DB;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.GeometryAnalyzer.Utils;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Frame.Enums;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// One layer of a WUP element: its components, each with its operations, and the operations of
    /// the layer itself. RecalculatedLayerIndex is the index its codes carry.
    /// </summary>
    public class HostLayer
    {
        public List<Component> Components { get; set; } = new();

        public List<ComponentOperation> Operations { get; set; } = new();

        public int RecalculatedLayerIndex { get; set; }

        /// <summary>The plane of the layer's exterior face.</summary>
        public Plane PI { get; set; }

        public IParsedLayer ParsedLayer { get; set; }

        public FrameLayerType LayerTypeFromConfig { get; set; }

        public LayerDesignationType LayerType { get; set; }

        public bool IsExteriorFromCore { get; set; }

        /// <summary>The outlines of the layer's blocked areas.</summary>
        public List<List<Curve>> BlockedAreasLoops { get; set; } = new();

        /// <summary>The siding's top and bottom cuts, kept to be joined with the next frames' in a merged file.</summary>
        public SidingTrimingOperations SidingsTrimOperations { get; set; } = new();

        public bool IsSidingLayer()
        {
            return LayerType == LayerDesignationType.VerticalSiding || LayerType == LayerDesignationType.HorizontalSiding;
        }

        /// <summary>The layer holds panels.</summary>
        public bool IsPanel()
        {
            return Components.Any(c => c.TypeOfComponent == ComponentType.Panel || c.TypeOfComponent == ComponentType.Sheathing || c.TypeOfComponent == ComponentType.CorePanel);
        }

        /// <summary>
        /// A layer on the plane holding one panel over the whole box of the planes: its name,
        /// length and width in millimetres, material index and thickness in millimetres.
        /// </summary>
        public static HostLayer CreateLayerWithPanelComponentByBoundingPlanes(Document doc, BoundingPlanes bp, Plane pi, string name, double lengthMm, double widthMm, int materialIndex, double heightMm)
        {
            var layer = new HostLayer { PI = pi };
            var points = BoundingPlanesUtils.CornerPointsInFrame(bp.GetCornerPointsOfPlanesIntersectingPlane(pi), bp);
            layer.Components.Add(new Component
            {
                Doc = doc,
                ParentLayer = layer,
                TypeOfComponent = ComponentType.Panel,
                Name = name,
                Length = lengthMm,
                Width = widthMm,
                Height = heightMm,
                MaterialIndex = materialIndex,
                CornerPoints = points
            });
            return layer;
        }
    }
}
