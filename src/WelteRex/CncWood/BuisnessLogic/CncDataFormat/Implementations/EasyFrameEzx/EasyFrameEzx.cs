/*
 * Converts an EasyFrame ezf batch into the flat EasyFrameData shape by walking jobs, bundles,
 * building components and parts in nested order, emitting one EzxPart per part with its names and
 * both point lists copied. Each part gets an Optional block of ids and flags. When a matching
 * Revit element wrapper has a Hole Radius type parameter, a diameter is added as well. The nested
 * classes are plain property holders shaped for XML serialization, and Diameter is written only
 * when its flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyFrameEzf;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.Common;
using WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrame;
using Autodesk.Revit.DB;
using WelteRex.ElementUtils;
using WelteRex.Revit.Extentions;
using WelteRex.Revit.UnitUtilities;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.EasyFrameEzx
{
    public class EasyFrameEzx
    {
        /// <summary>
        /// Output order follows the input nesting, so the parts list keeps the batch's order; an
        /// empty batch still returns data with no parts and the source application set.
        /// </summary>
        public static EasyFrameData CreateEzxFromEzfBatch( EasyFrameEzf.EasyFrameEzf.Batch ezfBatch,  List<EasyFramePartElementWrapper> structuralElements)
        {
            EasyFrameData data = new();
            foreach(EasyFrameEzf.EasyFrameEzf.Job job in ezfBatch.Jobs)
            {
                foreach (EasyFrameEzf.EasyFrameEzf.Bundle bundle in job.Bundles)
                {
                    foreach (EasyFrameEzf.EasyFrameEzf.BuildingComponent structure in bundle.BuildingComponents)
                    {
                        foreach (EasyFrameEzf.EasyFrameEzf.Part ezfPart in structure.Parts)
                        {
                            EzxPart part = new()
                            {
                                JobName = job.JobName,
                                PackageName = bundle.BundleName,
                                StructureName = structure.ComponentName,
                                MaterialName = ezfPart.Material,
                                PartTypeName = ezfPart.PartTypeName,
                                ElevationPoints = (from pp in ezfPart.ElevationPoints
                                        select new EzxPoint2d() { X = pp.X, Y = pp.Y }).ToList(),
                                PlanviewPoints = (from pp in ezfPart.PlanviewPoints
                                                  select new EzxPoint2d() { X = pp.X, Y = pp.Y }).ToList()
                            };
                            // DoNotCut is the inverse of the part's CutMe flag, so a part marked
                            // for cutting gets false.
                            Optional optional = new Optional()
                            {
                                PartId = ezfPart.PartId,
                                FamilyTypeId = ezfPart.FamilyTypeId,
                                PackageLayer = ezfPart.BundleLayer,
                                DoNotCut = !ezfPart.CutMe

                            };

                            // Matches on PartUniqueId and takes the first hit; a null element list
                            // or no match leaves the diameter at zero and unserialized.
                            EasyFramePartElementWrapper? eframeElem =
                                structuralElements?.Find(x => x.P.PartUniqueId == ezfPart.PartUniqueId);
                            if (eframeElem != null)
                            {
                                Parameter? holeRadius = ParameterUtilsAc.GetTypeParameter(eframeElem.E, "Hole Radius");
                                if (holeRadius != null)
                                {
                                    optional.SerializeDiameter = true;
                                    // The parameter holds a radius, so it is doubled; a radius of
                                    // 0.5 gives 1.0 before conversion.
                                    optional.Diameter =  ParameterUtilsAc.GetParameterValueAsDoubleNotNullable(holeRadius) * 2;
                                    // Passes the doubled value through the inch conversion
                                    // extension with the element's document and 3, then Math.Round
                                    // trims the result to two decimals, so 1.2346 becomes 1.23.
                                    optional.Diameter = Math.Round(optional.Diameter.ConvertToDecimalInchesFromApiWithRoundingSpecified(eframeElem.E.Document, 3), 2);
                                }
                            }

                            part.Optionals= optional;
                            data.ArrayOfEzxPart.Add(part);
                        }
                    }
                }
            }
            // Set once after all parts, from the current package's display name and version joined
            // by a space.
            data.EzxParameters.SourceApplication = $"{CurrentPackage.Component.DisplayName} {CurrentPackage.Component.DisplayVersion}";

            return data;
        }


        public class EasyFrameData
        {
            public EzxParameterSet EzxParameters { get; set; } = new EzxParameterSet();
            public List<EzxPart> ArrayOfEzxPart { get; set; } = new List<EzxPart>();
        }

        public class EzxParameterSet
        {
            public string SourceApplication { get; set; }
        }

        public class EzxPart
        {
            public string JobName { get; set; }
            public string PackageName { get; set; }
            public string StructureName { get; set; }
            public string MaterialName { get; set; }
            public string PartTypeName { get; set; }
            public List<EzxPoint2d> ElevationPoints { get; set; } = new List<EzxPoint2d>();
            public List <EzxPoint2d> PlanviewPoints { get; set; } = new List <EzxPoint2d>();
            /// <summary>
            /// Always assigned by CreateEzxFromEzfBatch, one Optional per part.
            /// </summary>
            public Optional Optionals { get; set; }

            /// <summary>
            /// Starts empty; the conversion in this file adds no labels.
            /// </summary>
            public List<string> FixedLabels { get; set; } = new List<string>();
        }

        public class Optional
        {
            public string PartId { get; set; }
            public string SubAssemblyName { get; set; }
            public int FamilyTypeId { get; set; }
            public int PackageLayer { get; set; }
            public bool DoNotCut { get; set; }
            public bool IsSheet { get; set; }
            public List<string> Instructions { get; set; } = new List<string>();

            public double Diameter { get; set; }
            /// <summary>
            /// XmlIgnore keeps this switch out of the output, and XmlSerializer calls
            /// ShouldSerializeDiameter to decide whether to write Diameter, so a part without a
            /// hole radius leaves the element out.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public bool SerializeDiameter { get; set; }
            public bool ShouldSerializeDiameter()
            {
                return SerializeDiameter;                   
            }
        }

        public class EzxPoint2d
        {
            public double X { get; set; }
            public double Y { get; set; }
        }

        public class EyxParameters
        {
        }
    }
}
