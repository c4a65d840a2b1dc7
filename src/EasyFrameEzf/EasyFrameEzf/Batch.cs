using System.Collections.Generic;

namespace EasyFrameEzf.EasyFrameEzf;

/// <summary>
/// The root of an EasyFrame .ezf file: the jobs it holds.
/// </summary>
public class Batch
{
    public List<Job> Jobs { get; set; } = new List<Job>();
}

public class Job
{
    public string JobName { get; set; }

    public List<Bundle> Bundles { get; set; } = new List<Bundle>();
}

public class Bundle
{
    public string BundleName { get; set; }

    public List<BuildingComponent> BuildingComponents { get; set; } = new List<BuildingComponent>();
}

public class BuildingComponent
{
    public string ComponentName { get; set; }

    public List<Part> Parts { get; set; } = new List<Part>();
}

/// <summary>
/// One piece to cut or mark, with its outline seen in elevation and in plan (inches).
/// </summary>
public class Part
{
    public string PartUniqueId { get; set; }
    public string PartId { get; set; }
    public string Material { get; set; }
    public string PartTypeName { get; set; }
    public int FamilyTypeId { get; set; }
    public int BundleLayer { get; set; }
    public bool CutMe { get; set; }
    public double Thickness { get; set; }
    public double Width { get; set; }
    public double BuildingComponentDepth { get; set; }
    public double ComponentHeight { get; set; }
    public double ComponentLength { get; set; }
    public string SpecialInstructions { get; set; }
    public string SubAssemblyName { get; set; }
    public double SubAssemblyInnerWidth { get; set; }
    public double SubAssemblyStartX { get; set; }
    public double SubAssemblyEndX { get; set; }
    public double SheathingOffsetLeft { get; set; }
    public double SheathingOffsetRight { get; set; }
    public List<PlotPoint> ElevationPoints { get; set; } = new List<PlotPoint>();
    public List<PlotPoint> PlanviewPoints { get; set; } = new List<PlotPoint>();
}

public class PlotPoint
{
    public double X { get; set; }
    public double Y { get; set; }
}
