using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.CompoundStructureExtensions.Classes;
using WelteRex.Revit.FramingExtensions4D.Frame.Enums;

namespace WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed
{
    /// <summary>
    /// A parsed layer of a frame, made of one or more layers of the host's compound structure.
    /// </summary>
    public interface IParsedLayer
    {
        /// <summary>The layer holds nothing the frame builds: no framing members and no parts, or only excluded ones.</summary>
        bool IsVirtual { get; }

        /// <summary>The compound structure says the layer has no body: a membrane or a layer without width.</summary>
        bool IsVirtualByCompoundLayerStructureInfo { get; }

        List<CompoundStructureLayerInfo> GetLayers();

        CompoundStructureLayerInfo FirstLayer();

        /// <summary>The layer is written mirrored through its thickness.</summary>
        bool ExportFlipped { get; }

        Material GetLayerMaterial();

        MaterialFunctionAssignment GetLayerFunction();

        double GetThickness();

        bool IsExteriorFromCore();

        FrameLayerType GetLayerTypeFromConfig();

        /// <summary>Tells this parsed layer from every other.</summary>
        string Uid { get; }

        /// <summary>The plane the layer's curves are read on: its exterior face.</summary>
        Plane CurvesParsingPlane { get; }
    }

    /// <summary>
    /// A layer that is neither framing nor sheathing: it can still hold structural connections.
    /// </summary>
    public class ParsedLayer : IParsedLayer
    {
        private readonly List<CompoundStructureLayerInfo> _layers;

        public ParsedLayer(List<CompoundStructureLayerInfo> layers, bool isVirtual, bool isVirtualByCompoundLayerStructureInfo)
        {
            _layers = layers;
            IsVirtual = isVirtual;
            IsVirtualByCompoundLayerStructureInfo = isVirtualByCompoundLayerStructureInfo;
        }

        public bool IsVirtual { get; }
        public bool IsVirtualByCompoundLayerStructureInfo { get; }

        public List<CompoundStructureLayerInfo> GetLayers()
        {
            return _layers.ToList();
        }

        public CompoundStructureLayerInfo FirstLayer()
        {
            return _layers.FirstOrDefault();
        }

        public bool ExportFlipped { get; set; }

        public Material GetLayerMaterial()
        {
            return FirstLayer().Material;
        }

        public MaterialFunctionAssignment GetLayerFunction()
        {
            return FirstLayer().Layer.Function;
        }

        public double GetThickness()
        {
            return _layers.Sum(l => l.Layer.Width);
        }

        public bool IsExteriorFromCore()
        {
            return FirstLayer().IsExteriorFromCore;
        }

        public FrameLayerType GetLayerTypeFromConfig()
        {
            return FirstLayer().LayerTypeFromConfig;
        }

        public string Uid { get; } = System.Guid.NewGuid().ToString();

        public Plane CurvesParsingPlane => FirstLayer().CurvesParsingPlane;
    }
}
