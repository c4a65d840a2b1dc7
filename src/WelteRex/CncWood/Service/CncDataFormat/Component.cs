/*
 * Holds one exported member of a layered frame, such as a plate, stud, nailer, siding, panel,
 * hanger or module, and turns it into one semicolon-terminated text record. Callers set the type,
 * the Length, Width and Height values, the corner points and the parent layer. They may call the
 * swap methods to bring the dimensions into the frame's orientation, then call ToString with the
 * analyzer configuration. ToString picks a field layout from TypeOfComponent and the
 * additional-layers setting and leads with the code from ComponentTypeValue. ComponentIndexValue
 * fills the index field, using the lazily defaulted MaterialIndex for panel-like types.
 */
using Ac.Mui;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Utils;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.GeometryAnalyzer.Models;
using WelteRex.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using static WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed.IParsedLayer;
using WelteRex.CncWood.Service.Frame.LayeredFrame;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.Utilities;
using WelteRex.Utilities.Extensions;

namespace WelteRex.CncWood.Service.CncDataFormat
{
    /// <summary>
    /// A mutable record with no checks on assignment, so everything ToString reads must be set
    /// before it is called. ParentLayer must be set for sidings, nailers, panels, sheathing and ZN,
    /// whose codes read its RecalculatedLayerIndex.
    /// </summary>
    public class Component
    {
        public bool DummyObject;
        Element _componentElement;
        /// <summary>
        /// Export starts true. Like DummyObject, it is only stored here and changes nothing that
        /// ToString writes.
        /// </summary>
        public bool Export = true;

        /// <summary>
        /// Starts as an empty list; no member of this class reads or fills it.
        /// </summary>
        public List<Component> ConnectedCommponents = new();

        public HostLayer ParentLayer { get; set; }
        public Document Doc { get; set; }
        /// <summary>
        /// ParsedElement and ComponentElement look here first and fall back to ParsedSheat.
        /// </summary>
        public IParsedBeamWithCuts ParsedBeamI { get; set; }

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public IParsedLayer ParsedSheetingLayer { get; set; }

        public IParsedSheat ParsedSheat { get; set; }

        /// <summary>
        /// The as-cast binds tighter than ??, so this yields ParsedBeamI.ParsedBeam when present,
        /// otherwise ParsedSheat, and null when neither gives a value.
        /// </summary>
        public IParsedElement ParsedElement => ParsedBeamI?.ParsedBeam ?? ParsedSheat as IParsedElement;

        /// <summary>
        /// An explicitly assigned element wins, then the parsed beam's element, then the parsed
        /// sheet's. Assigning null therefore restores the fallback rather than clearing the value,
        /// and the result is null only when all three are missing.
        /// </summary>
        public Element ComponentElement
        {
            set
            {
                _componentElement = value;
            }

            get
            {
                if (_componentElement is not null)
                    return _componentElement;
                else if ((ParsedBeamI?.ParsedBeam?.E) is not null)
                    return ParsedBeamI?.ParsedBeam?.E;
                else
                    return ParsedSheat?.E;
            }
        }

        /// <summary>
        /// Only stored; the inner or outer side letter in the type codes comes from the bottom-left
        /// Z, not from this flag.
        /// </summary>
        public bool IsExteriorFromCore { get; set; }

        /// <summary>
        /// Gives the bare type code, with no layer index and without the configuration's
        /// ExportInverted switch. For nailers, sidings, sheathing and panels the letter comes only
        /// from the bottom-left Z: Z of 0 or above gives SLI or PLI, and below 0 gives SLA or PLA.
        /// EBT, ZN, VerticalBT and HorizontalBT have no case here and fall to the localized
        /// not-recognized text, unlike in ComponentTypeValue.
        /// </summary>
        public string ComponentTypeValueWithoutAnyIndex
        {
            get
            {
                switch (TypeOfComponent)
                {
                    case ComponentType.Invalid:
                        return Localization.GetString("globalCaptionNotRecognized", "Not recognized");
                    case ComponentType.BT4:
                        return "BT4";
                    case ComponentType.BT6:
                        return "BT6";
                    case ComponentType.BTn:
                        return "BTn";
                    case ComponentType.BottomPlate:
                        return "UG";
                    case ComponentType.TopPlate:
                        return "OG";
                    case ComponentType.VerticalStud:
                        return "QS";
                    case ComponentType.HorizontalStud:
                        return "LS";
                    case ComponentType.VerticalNailer:
                    case ComponentType.HorizontalNailer:
                    case ComponentType.VerticalSiding:
                    case ComponentType.HorizontalSiding:

                        string valueNailerOrSiding = "SLA";
                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valueNailerOrSiding = "SLI";

                        return valueNailerOrSiding;
                    case ComponentType.Sheathing:
                    case ComponentType.Panel:
                        string valuePanelFrontSide = "PLA";
                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valuePanelFrontSide = "PLI";

                        return valuePanelFrontSide;

                    // Always plain PLI here, whereas ComponentTypeValue returns PLI0 for the same
                    // type.
                    case ComponentType.CorePanel:
                        return "PLI";

                    case ComponentType.Module:
                        return "MODUL";

                    default:
                        return Localization.GetString("globalCaptionNotRecognized", "Not recognized");
                }
            }
        }

        /// <summary>
        /// Value written in the index field of the records. Contra-bracks, panels, sheathing, core
        /// panels and sidings report MaterialIndex, and every other type, nailers included, reports
        /// index. Example: a siding with no material index set reports 110 from the type default,
        /// while a nailer reports index even though its default material index would be 1.
        /// </summary>
        public int ComponentIndexValue
        {
            get
            {
                if (TypeOfComponent == ComponentType.VerticalContraBrack ||
                    TypeOfComponent == ComponentType.HorizontalContraBrack ||
                    TypeOfComponent == ComponentType.Panel ||
                    TypeOfComponent == ComponentType.Sheathing ||
                    TypeOfComponent == ComponentType.CorePanel ||
                    TypeOfComponent == ComponentType.VerticalSiding ||
                    TypeOfComponent == ComponentType.HorizontalSiding)
                    return MaterialIndex;
                else
                    return index;
            }
        }

        /// <summary>
        /// Dimensions are written by ToString exactly as stored, with no millimetre conversion or
        /// rounding, unlike the corner coordinates. The swap methods exchange them through these
        /// properties, so the backing fields stay in step.
        /// </summary>
        public double Length { get => _lx; set => _lx = value; }
        public double Width { get => _by; set => _by = value; }
        public double Height { get => _hz; set => _hz = value; }
        /// <summary>
        /// Starts as a new instance rather than null. ToString converts each coordinate to
        /// millimetres with the configured rounding, and the bottom-left Z also picks the side
        /// letter in the type codes.
        /// </summary>
        public BoundaryPointsByFrame CornerPoints { get; set; } = new();
        /// <summary>
        /// Written only in hanger records, converted to decimal degrees with the configured
        /// rounding.
        /// </summary>
        public double AngleToNorth { get; set; } = 0;

        /// <summary>
        /// Reported through ComponentIndexValue only for types that do not use MaterialIndex.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// This stays 3 unless the member's marking side sets it, or CheckAndSwapWidthAndHeight
        /// swaps the cross-section, which sets it to 2.
        /// </summary>
        public int AnnotationReferenceSide = 3;
        public double MarkingLabelOffset = 250;

        /// <summary>
        /// Only stored; every code, layout and index choice in this class reads TypeOfComponent
        /// instead.
        /// </summary>
        public ComponentType TypeOfComponentByFrame;
        public ComponentType TypeOfComponent;
        private double _lx;
        private double _by;
        private double _hz;
        /// <summary>
        /// 0 means not set, and the MaterialIndex getter then fills it from the type.
        /// </summary>
        private int _materialIndex = 0;
        private string _name;

        /// <summary>
        /// Lazily defaults from TypeOfComponent on any read while the stored value is 0. Assigning
        /// 0 brings the default back on the next read, and a type whose default is 0 is recomputed
        /// on every read. Once a non-zero default is cached, a later change of TypeOfComponent
        /// keeps the old value.
        /// </summary>
        public int MaterialIndex
        {
            get
            {
                if (_materialIndex == 0)
                    _materialIndex = DefineMaterialIndexByHostLayerType();

                return _materialIndex;
            }
            set { _materialIndex = value; }
        }

        /// <summary>
        /// Commas are turned into points on read because commas separate the record fields. The
        /// stored value keeps its commas, and null stays null.
        /// </summary>
        public string Name
        {
            get { return _name?.Replace(',', '.'); }
            set { _name = value; }
        }

        /// <summary>
        /// Written only in hanger records, where its commas are also replaced by points.
        /// </summary>
        public string MarkingLabel { get; set; }


        /// <summary>
        /// Starts as an empty list; the setter replaces the whole list, and ToString writes no
        /// operations.
        /// </summary>
        public List<ComponentOperation> Operations
        {
            get { return _operations; }
            set { _operations = value; }
        }

        List<ComponentOperation> _operations = new();

        /// <summary>
        /// Neither polygon list is initialized or read in this class, so both stay null until
        /// assigned.
        /// </summary>
        public List<XYZ> PolygonPoints { get; set; }
        public List<XYZ> PolygonPointsCalulated { get; set; }
        public Element Part { get; set; }

        public Component()
        {
        }

        /// <summary>
        /// Builds one record: the type code, a space, comma-separated fields and a closing
        /// semicolon. The first branch that matches the type returns. Sidings and nailers also
        /// depend on ExportAdditionalLayersAs. Every coordinate passes through millimetre
        /// conversion at the configured precision. Types with no branch of their own, such as
        /// plates, studs, panels, sheathing, core panels and EBT, use the short layout at the end.
        /// </summary>
        public string ToString(FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            // Sidings get the short layout only under PLx. Under PLxExceptSidings or any other
            // setting they keep the six-point outline, which is what separates that option from
            // PLx for sidings.
            if (TypeOfComponent == ComponentType.HorizontalSiding ||
                TypeOfComponent == ComponentType.VerticalSiding)
            {
                // Short layout: dimensions, bottom-left X and Y, index, name, and the bottom-left
                // Z as the last field.
                if (frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLx)
                    return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                          + $"{Length},"
                          + $"{Width},"
                          + $"{Height},"
                          + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{ComponentIndexValue},"
                          + $"{Name},"
                          + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
                else
                    return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                          + $"{Length},"
                          + $"{Width},"
                          + $"{Height},"
                          + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{ComponentIndexValue},"
                          + $"{Name},"
                          + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
            }

            // Nailers switch to the short layout under both PLx and PLxExceptSidings, matching the
            // PL codes that ComponentTypeValue gives them under those settings.
            if (TypeOfComponent == ComponentType.HorizontalNailer ||
                TypeOfComponent == ComponentType.VerticalNailer)
            {
                if (frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLx ||
                    frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLxExceptSidings)
                {
                    return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                          + $"{Length},"
                          + $"{Width},"
                          + $"{Height},"
                          + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{ComponentIndexValue},"
                          + $"{Name},"
                          + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
                }
                else
                {
                    // Six-point outline: after the dimensions come X and Y of bottom-left,
                    // bottom-center, bottom-right, top-right, top-center and top-left in that
                    // order around the outline, then index, name and bottom-left Z.
                    return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                          + $"{Length},"
                          + $"{Width},"
                          + $"{Height},"
                          + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.BottomRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{CornerPoints.TopLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                          + $"{ComponentIndexValue},"
                          + $"{Name},"
                          + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
                }
            }

            // VerticalBT shares the BT4 record, which has four corners (bottom-left, bottom-right,
            // top-right, top-left) and no center points.
            if (TypeOfComponent == ComponentType.BT4 || TypeOfComponent == ComponentType.VerticalBT)
            {
                return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                              + $"{Length},"
                              + $"{Width},"
                              + $"{Height},"
                              + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{ComponentIndexValue},"
                              + $"{Name},"
                              + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
            }

            // HorizontalBT shares the BT6 record, which is the six-point outline with both center
            // points.
            if (TypeOfComponent == ComponentType.BT6 || TypeOfComponent == ComponentType.HorizontalBT)
            {
                return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                              + $"{Length},"
                              + $"{Width},"
                              + $"{Height},"
                              + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.BottomRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopRight.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopRight.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopCenter.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopCenter.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{CornerPoints.TopLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                              + $"{ComponentIndexValue},"
                              + $"{Name},"
                              + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
            }
            // BTn writes the full bottom-left X, Y and Z right after the dimensions. It repeats
            // the type code in the place other layouts use for Name.
            if (TypeOfComponent == ComponentType.BTn)
            {
                return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                            + $"{Length},"
                            + $"{Width},"
                            + $"{Height},"
                            + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{ComponentIndexValue},"
                            + $"{ComponentTypeValue(frameAnalyzerConfig)};";
            }

            // A module record has no index field: dimensions, bottom-left X and Y, name, then Z.
            if (TypeOfComponent == ComponentType.Module)
            {
                return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                            + $"{Length},"
                            + $"{Width},"
                            + $"{Height},"
                            + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{Name},"
                            + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
            }

            // A hanger is written as a TXT text record led by Name and MarkingLabel (its commas
            // written as points, as they separate the fields), followed by position and angle. If
            // Width or Height is zero, the size fields are dropped instead of being written as
            // zeros.
            if (TypeOfComponent == ComponentType.StructuralConnectionHanger)
            {
                if (Width.IsDoubleEqual(0) || Height.IsDoubleEqual(0))
                {
                    return $"TXT {Name}," +
                           $"{MarkingLabel?.Replace(',', '.')}," +
                           $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                           $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                           $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                           $"{AngleToNorth.ConvertToDecimalDegreesWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
                }

                return $"TXT {Name}," +
                              $"{MarkingLabel?.Replace(',', '.')}," +
                              $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                              $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                              $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                              $"{AngleToNorth.ConvertToDecimalDegreesWithRounding(frameAnalyzerConfig.GetRoundingPrecision())}," +
                              $"{Width}," +
                              $"{Height};";
            }

            // ZN puts the bottom-left X, Y and Z first and the raw dimensions last, with no index
            // or name. Its code carries the parent layer index, for example ZN2 for layer 2.
            if (TypeOfComponent == ComponentType.ZN)
            {
                return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                            + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                            + $"{Length},"
                            + $"{Width},"
                            + $"{Height};";
            }


            // Fallback short layout for every type not handled above, with the same field order as
            // the short layout of sidings and nailers.
            return $"{ComponentTypeValue(frameAnalyzerConfig)} "
                + $"{Length},"
                + $"{Width},"
                + $"{Height},"
                + $"{CornerPoints.BottomLeft.X.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                + $"{CornerPoints.BottomLeft.Y.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())},"
                + $"{ComponentIndexValue},"
                + $"{Name},"
                + $"{CornerPoints.BottomLeft.Z.ConvertToMillimetersWithRounding(frameAnalyzerConfig.GetRoundingPrecision())};";
        }

        /// <summary>
        /// Returns the code that starts each record. Beam types map to fixed codes, with VerticalBT
        /// folded into BT4 and HorizontalBT into BT6. Sidings, nailers, panels and sheathing get a
        /// side letter from the bottom-left Z and ExportInverted, followed by the parent layer's
        /// RecalculatedLayerIndex.
        /// </summary>
        public string ComponentTypeValue(FrameAnalyzerConfiguration frameAnalyzerConfig)
        {
            switch (TypeOfComponent)
            {
                case ComponentType.Invalid:
                    return Localization.GetString("globalCaptionNotRecognized", "Not recognized");

                case ComponentType.BT4:
                case ComponentType.VerticalBT:
                    return "BT4";

                case ComponentType.BT6:
                case ComponentType.HorizontalBT:
                    return "BT6";

                case ComponentType.BTn:
                    return "BTn";

                case ComponentType.EBT:
                    return "EBT";

                case ComponentType.BottomPlate:
                    return "UG";

                case ComponentType.TopPlate:
                    return "OG";

                case ComponentType.VerticalStud:
                    return "QS";

                case ComponentType.HorizontalStud:
                    return "LS";

                case ComponentType.VerticalSiding:
                case ComponentType.HorizontalSiding:

                    // Example: ExportInverted false, PLx, bottom-left Z of 0 or above and layer
                    // index 2. The start value SLA becomes PLA and then PLI, giving PLI2; with Z
                    // below 0 the result is PLA2. ExportInverted true flips each pair. Without PLx
                    // the same choice is made between SLA and SLI.
                    string valueSiding = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                        ? "SLI" : "SLA";

                    if(frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLx)
                    {
                        valueSiding = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                            ? "PLI" : "PLA";

                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valueSiding = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                                ? "PLA" : "PLI";
                    }
                    else
                    {
                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valueSiding = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                                ? "SLA" : "SLI";
                    }

                    // The layer index is appended with no separator, for example SLA1 for layer 1.
                    return valueSiding + ParentLayer.RecalculatedLayerIndex;

                case ComponentType.VerticalNailer:
                case ComponentType.HorizontalNailer:
                    // Same side choice as for sidings, but the PL codes also apply under
                    // PLxExceptSidings. Under that setting nailers become PLA or PLI while sidings
                    // stay SLA or SLI.
                    string valueNailer = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                        ? "SLI" : "SLA";

                    if (frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLx ||
                        frameAnalyzerConfig?.ExportConfig?.FrameElementsConfig?.ExportAdditionalLayersAs == AdditionalLayersType.PLxExceptSidings)
                    {
                        valueNailer = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                            ? "PLI" : "PLA";

                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valueNailer = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                                ? "PLA"
                                : "PLI";
                    }
                    else
                    {
                        if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                            valueNailer = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                                ? "SLA" : "SLI";
                    }

                    return valueNailer + ParentLayer.RecalculatedLayerIndex;

                case ComponentType.Sheathing:
                case ComponentType.Panel:

                    // Panels and sheathing always use PL codes. Z of 0 or above gives PLI when not
                    // inverted and PLA when inverted; below 0 the pair is reversed.
                    string valuePanelFrontSide = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                        ? "PLI" : "PLA";

                    if (DoubleUtilities.IsMoreOrEqual(CornerPoints.BottomLeft.Z, 0))
                        valuePanelFrontSide = frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportInverted is true
                            ? "PLA" : "PLI";

                    return valuePanelFrontSide + ParentLayer.RecalculatedLayerIndex;

                case ComponentType.CorePanel:
                    // Fixed code with layer index 0, independent of Z and inversion, so
                    // ParentLayer is not read for this type.
                    return "PLI0";

                case ComponentType.ZN:
                    // Carries the layer index but no side letter.
                    return $"ZN{ParentLayer.RecalculatedLayerIndex}";

                case ComponentType.Module:
                    return "MODUL";

                default:
                    return Localization.GetString("globalCaptionNotRecognized", "Not recognized");
            }
        }

        /// <summary>
        /// When the beam's back direction lies along the layer plane's normal, in either sense,
        /// Width and Height are exchanged, the annotation side becomes 2 and the method returns
        /// true. Any other direction leaves everything unchanged and returns false. A second call
        /// with the same directions swaps the values back while AnnotationReferenceSide stays 2.
        /// </summary>
        public bool CheckAndSwapWidthAndHeight(XYZ beamBackDir, Autodesk.Revit.DB.Plane layerPlane)
        {
            bool isSwapped = false;
            if (beamBackDir.IsAlmostEqualTo(layerPlane.Normal) ||
                                                beamBackDir.IsAlmostEqualTo(layerPlane.Normal.Negate()))
            {
                (Height, Width) = (Width, Height);
                AnnotationReferenceSide = 2;
                isSwapped = true;
            }
            return isSwapped;
        }

        /// <summary>
        /// Aligns the dimensions with the frame for types that can lie across it, and returns
        /// whether anything was swapped. Plates and studs compare the beam's back plane normal with
        /// the frame's back plane and may swap Width and Height. Nailers and sidings compare the
        /// beam's location line with the frame's top and bottom normals and swap Width and Length.
        /// Every other type returns false with nothing changed.
        /// </summary>
        internal bool SwapDimmensionsIfNeeded(BoundingPlanes boundingPlanes, IParsedBeam beamModel)
        {
            bool result = false;
            if (TypeOfComponent == ComponentType.BottomPlate ||
                TypeOfComponent == ComponentType.TopPlate ||
                TypeOfComponent == ComponentType.HorizontalStud ||
                TypeOfComponent == ComponentType.VerticalStud)
            {
                BoundingPlanesBase beamModelPlanes = beamModel.BP;

                result = CheckAndSwapWidthAndHeight(beamModelPlanes.Back.Normal, boundingPlanes.Back);
            }
            else if (TypeOfComponent == ComponentType.VerticalNailer ||
                TypeOfComponent == ComponentType.HorizontalNailer)
            {
                // middle nailers check
                if (beamModel.LoctionLineDirection().IsAlmostEqualTo(boundingPlanes.Top.Normal) ||
                                                beamModel.LoctionLineDirection().IsAlmostEqualTo(boundingPlanes.Bottom.Normal))
                {
                    (Width, Length) = (Length, Width);
                    result = true;
                }
            }
            else if (TypeOfComponent == ComponentType.VerticalSiding ||
                TypeOfComponent == ComponentType.HorizontalSiding)
            {
                // middle sidings check
                if (beamModel.LoctionLineDirection().IsAlmostEqualTo(boundingPlanes.Top.Normal) ||
                                                beamModel.LoctionLineDirection().IsAlmostEqualTo(boundingPlanes.Bottom.Normal))
                {
                    (Width, Length) = (Length, Width);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Exchanges Length and Width when the beam's left plane normal matches the frame's top
        /// normal in either direction, passing 0.0001 to AreEqualInAnyDirection. Any exception
        /// thrown while reading the planes or comparing them is swallowed, so the method returns
        /// false with the dimensions untouched.
        /// </summary>
        internal bool SwapLenghtAndWidthIfNeededForEBT(BoundingPlanes boundingPlanes, IParsedBeam beamModel)
        {
            bool result = false;
            try
            {
                if (beamModel.BP.Left.Normal.AreEqualInAnyDirection(boundingPlanes.Top.Normal, 0.0001))
                {
                    (Length, Width) = (Width, Length);
                    result = true;
                }
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Default material index for each type: 1 for nailers, 110 for sidings, 100 for sheathing,
        /// panels and core panels, and 0 for all others. A result of 0 leaves MaterialIndex unset,
        /// so this runs again on the next read.
        /// </summary>
        int DefineMaterialIndexByHostLayerType()
        {
            switch (TypeOfComponent)
            {
                case ComponentType.VerticalNailer:
                case ComponentType.HorizontalNailer:
                    {
                        return 1;
                    }
                case ComponentType.VerticalSiding:
                case ComponentType.HorizontalSiding:
                    {
                        return 110;
                    }
                case ComponentType.Sheathing:
                case ComponentType.Panel:
                case ComponentType.CorePanel:
                    {
                        return 100;
                    }
                default:
                    {

                        return 0;
                    }
            }
        }
    }
}
