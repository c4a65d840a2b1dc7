/*
 * Pairs a Revit curve with a machining depth. The depth is either fixed when the curve is created
 * or derived from its layer's thickness plus the depths of the curves combined into it. The
 * private constructors are reached only through Create, and each sets just one of the two sources.
 */
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.Geometry.Extensions;
using WelteRex.Utilities.Extensions;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming;

public class TrimCurve
{
    private TrimCurve(Curve c, double depth)
    {
        C = c;
        _depth = depth;
    }

    private TrimCurve(Curve c, IParsedLayer layer)
    {
        C = c;
        Layer = layer;
    }

    public IParsedLayer Layer { get; set; }

    public static TrimCurve Create(Curve c, double depth)
    {
        return new TrimCurve(c, depth);
    }

    public static TrimCurve Create(Curve c, IParsedLayer layer)
    {
        return new TrimCurve(c, layer);
    }

    public Curve C { get; set; }

    private double _depth { get; set; }

    public List<TrimCurve> CombinedTrimCurves { get; set; } = [];

    public double GetDepth()
    {
        // A zero stored depth, which is the case for every layer-created curve, switches to the
        // layer-based depth; that path needs Layer to be set.
        if (!_depth.IsNotZero())
            return GetDepthByLayers();

        return _depth;
    }

    private double GetDepthByLayers()
    {
        double layerThickness = Layer.GetThickness();
        // Recursive: a layer thickness of 0.05 plus combined curves of depth 0.02 and 0.03 gives
        // 0.10.
        return layerThickness + CombinedTrimCurves?.Sum(tc => tc.GetDepth()) ?? 0;
    }

    public TrimCurve CombineWith(TrimCurve other)
    {
        if (other == null)
            return null;

        // Duplicates are detected by geometry within a 0.0001 tolerance, checked only against
        // curves already combined. The method returns this for chaining, or null when other is
        // null.
        if (CombinedTrimCurves.Any(c => c.C.AreEqual(other.C, 0.0001)))
            return this;

        CombinedTrimCurves.Add(other);
        return this;
    }
}
