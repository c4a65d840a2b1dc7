/*
 * Turns the trimming curves of sheathing layers into CNC tool operations and appends them to each
 * layer's Operations list. A collector supplies the trimming curves for each layer, merges them
 * between layers and applies the trim configuration. TrimLayers then walks each layer's openings,
 * round loops and side cutouts, keys each resulting batch by its smallest lx, sorts the batches by
 * that key and appends them. After that it adds bottom, top, left, right and inside-edge trims
 * directly. TrimInnerLoopCurves and TrimByCurves turn curve lists into drilling, arc and point
 * operations, usually preceded by a start reference operation. The collector and the operations
 * analyzer must be set through the fluent setters after New, before TrimLayers runs.
 */
using System;
using System.Collections.Generic;
using WelteRex.CncWood.Utils;
using Autodesk.Revit.DB.Structure;
using System.Linq;
using Autodesk.Revit.DB;
using WelteRex.CncWood.Enums;
using WelteRex.CncWood.ExporterConfiguration;
using WelteRex.CncWood.Service.CncDataFormat;
using WelteRex.CncWood.Service.Frame.LayeredFrame.Parsed;
using WelteRex.ElementExtentions;
using WelteRex.ElementUtils;
using WelteRex.Geometry;
using WelteRex.Geometry.Comparers;
using WelteRex.Geometry.DataClasses;
using WelteRex.Geometry.Extensions;
using WelteRex.GeometryAnalyzer.GeometryParsers;
using WelteRex.GeometryAnalyzer.ValueObjects;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using WelteRex.Utilities;
using WelteRex.Utilities.Extensions;
using static WelteRex.Geometry.CurveUtils;
using static WelteRex.Geometry.PointUtils;
using static WelteRex.CncWood.Utils.ModelParsingUtils;
using static WelteRex.CncWood.Utils.HelperUtils;
using WelteRex.GeometryAnalyzer.GeometryParsers.PartParsers;
using WelteRex.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using WelteRex.CollectionExtensions;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine.SheathingTrimming
{
	public class SheetingLayersTrimmer
	{
		/// <summary>
		/// Document handle whose Doc is passed to every point and arc operation built in
		/// TrimByCurves.
		/// </summary>
		private DocumentContainer _docH;
		/// <summary>
		/// Supplies, combines and filters the trimming curves for each layer; if it is not set, the
		/// first call in TrimLayers throws NullReferenceException.
		/// </summary>
		private SheathingLayersProfileCurvesCollector _sheathingLayersProfileCurvesCollector;
		/// <summary>
		/// Builds start reference, point and arc operations for every batch, so it must be set
		/// before TrimLayers runs.
		/// </summary>
		private ComponentOperationsAnalyzer _operationsAnalyzer;
		/// <summary>
		/// Distance within which two points count as equal in TrimByCurves, both for skipping
		/// repeated points and for deciding whether a loop closes; it is in the same units as the
		/// curve coordinates.
		/// </summary>
		private double _tolerance = 0.0001;
		/// <summary>
		/// Private so that instances are made only through New.
		/// </summary>
		private SheetingLayersTrimmer(DocumentContainer docH)
		{
			_docH = docH;
		}
		/// <summary>
		/// Gives an instance that still needs both setters before it can trim.
		/// </summary>
		public static SheetingLayersTrimmer New(DocumentContainer docH)
		{
			return new SheetingLayersTrimmer(docH);
		}
		/// <summary>
		/// Returns this so the setters chain after New.
		/// </summary>
		public SheetingLayersTrimmer SetSheathingLayersProfileCurvesCollector(SheathingLayersProfileCurvesCollector sheathingLayersProfileCurvesCollector)
		{
			_sheathingLayersProfileCurvesCollector = sheathingLayersProfileCurvesCollector;
			return this;
		}
		public SheetingLayersTrimmer SetOperationsAnalyzer(ComponentOperationsAnalyzer operationsAnalyzer)
		{
			_operationsAnalyzer = operationsAnalyzer;
			return this;
		}
		/// <summary>
		/// Any exception is passed on to the caller, so that a frame is not exported with its
		/// remaining layers untrimmed.
		/// </summary>
		public void TrimLayers(FrameAnalyzerConfiguration frameAnalyzerConfig, IParsedHost frame, List<HostLayer> layers, LayerType layerType)
		{
			try
			{
				// Gathers one SheetLayerTrimmingCurves per layer to trim; the final flag is true
				// when Core.Material is Steel. An empty result ends the call with no operations
				// added.
				List<SheetLayerTrimmingCurves> listTrimLayer = _sheathingLayersProfileCurvesCollector.CollectTrimCurvesForAllLayers(frameAnalyzerConfig, frame, layers, layerType, Core.Material == StructuralMaterialType.Steel);
				if (listTrimLayer.IsEmpty())
				{
					return;
				}
				// Merging between layers runs before the configuration is applied, and the
				// configuration may remove every entry, hence the second empty check.
				listTrimLayer = _sheathingLayersProfileCurvesCollector.CombineBetweenLayers(listTrimLayer);
				listTrimLayer = _sheathingLayersProfileCurvesCollector.ApplyTrimConfiguration(frame, listTrimLayer);
				if (listTrimLayer.IsEmpty())
				{
					return;
				}
				foreach (SheetLayerTrimmingCurves layerTrimCurves in listTrimLayer)
				{
					// Config items for every trimming position are fetched once per layer; each
					// carries the Perform flag, CommandCode, ControlCode, offsets and tilt used
					// below.
					var bottomCsTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.BottomCS);
					var topCsTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.TopCS);
					var leftCsTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.LeftCS);
					var rightCsTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.RightCS);
					var roundHolesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.LoopsRoundHoles);
					var quotesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.FrameDimensionsLines);
					var cutoutsTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.SideCutouts);

					// Collects opening, hole and cutout batches keyed by the smallest lx of their
					// machining operations. Sorting later emits the batches in ascending lx.
					// Example: batches keyed 1200 and 300 end with the 300 batch first, and
					// batches with the same key share one list in arrival order.
					var oprationsInPrefabOrder = new Dictionary<double, List<ComponentOperation>>();

					if (layerTrimCurves.Openings.IsNotEmpty())
					{
						var leftEdgesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.OpeningLeftEdges);
						var rightEdgesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.OpeningRightEdges);
						var bottomEdgesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.OpeningBottomEdges);
						var topEdgesTc = layerTrimCurves.GetConfigItem(SheetingTrimmingPosition.OpeningTopEdges);

						foreach (var opening in layerTrimCurves.Openings)
						{
							// When every opening edge is cut and none has an offset, the whole
							// opening is cut as one contiguous loop. Otherwise each side is cut
							// separately with its own config item, if that item is performed.
							if (leftEdgesTc.Perform && rightEdgesTc.Perform && bottomEdgesTc.Perform && topEdgesTc.Perform &&
								leftEdgesTc.AllOffsetsAreZero() && rightEdgesTc.AllOffsetsAreZero() && bottomEdgesTc.AllOffsetsAreZero() && topEdgesTc.AllOffsetsAreZero())
							{

								// The joined loop uses the left-edge item's command and, further
								// on, its control code, offsets and tilt for all four sides.
								var loopCommandCode = leftEdgesTc.CommandCode;
								// The override applies only when every curve is a straight line
								// shorter than RectangularHoleTrimOverrideSize; a single arc or a
								// single long edge keeps the normal command.
								if (opening.AllCurves.All(c => c is Autodesk.Revit.DB.Line && c.ApproximateLength < layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSize))
								{
									loopCommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
								}
								// GetContiguosCurves orders the opening curves into one chain, so
								// TrimByCurves sees a closed loop and adds the return point.
								var edgeOperations = TrimInnerLoopCurves(frameAnalyzerConfig, frame, layerTrimCurves, opening.AllCurves.GetContiguosCurves(false).ToTrimCurves(layerTrimCurves.PanelingLayer), leftEdgesTc, loopCommandCode, layerTrimCurves.LayerConfiguration.OvelerlappingRoundHolesCommandType);
								if (!edgeOperations.IsNullOrEmptyIList())
								{
									// PSF, PSG, PSGRef and PAFRef operations are left out of the
									// key, so the key comes from the machining operations alone.
									var prefabKey = edgeOperations.Where(x => x.OperationType != ComponentOperationType.PSF && x.OperationType != ComponentOperationType.PSG && x.OperationType != ComponentOperationType.PSGRef && x.OperationType != ComponentOperationType.PAFRef).Min(lx => lx.lx);
									if (oprationsInPrefabOrder.ContainsKey(prefabKey))
									{
										oprationsInPrefabOrder[prefabKey].AddRange(edgeOperations);
									}
									else
									{
										oprationsInPrefabOrder.Add(prefabKey, edgeOperations);
									}
								}
								// Skips the per-side handling so the opening is not cut a second
								// time.
								continue;
							}

							// This writes the override command onto the four shared opening config
							// items for this opening; their own codes are put back after its sides.
							var commandCodes = new[] { leftEdgesTc.CommandCode, rightEdgesTc.CommandCode, bottomEdgesTc.CommandCode, topEdgesTc.CommandCode };
							if (opening.AllCurves.All(c => c is Autodesk.Revit.DB.Line && c.ApproximateLength < layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSize))
							{
								leftEdgesTc.CommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
								rightEdgesTc.CommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
								bottomEdgesTc.CommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
								topEdgesTc.CommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
							}

							// Each side is split into connected runs, and every run gets its own
							// start reference and point chain.
							if (leftEdgesTc.Perform && opening.LeftSideCurves.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, leftEdgesTc, layerTrimCurves, opening.LeftSideCurves);
							}
							if (rightEdgesTc.Perform && opening.RightSideCurves.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, rightEdgesTc, layerTrimCurves, opening.RightSideCurves);
							}
							if (bottomEdgesTc.Perform && opening.BottomCurves.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, bottomEdgesTc, layerTrimCurves, opening.BottomCurves);
							}
							if (topEdgesTc.Perform && opening.TopCurves.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, topEdgesTc, layerTrimCurves, opening.TopCurves);
							}
							(leftEdgesTc.CommandCode, rightEdgesTc.CommandCode, bottomEdgesTc.CommandCode, topEdgesTc.CommandCode) = (commandCodes[0], commandCodes[1], commandCodes[2], commandCodes[3]);
						}
					}

					// Loops are drilled or traced only when the round-hole item is performed.
					if (layerTrimCurves.RoundLoopsCurves.IsNotEmpty() && roundHolesTc.Perform)
					{
						foreach (var drillLoop in layerTrimCurves.RoundLoopsCurves)
						{
							if (drillLoop.IsEmpty())
							{
								continue;
							}

							// A loop with any straight segment is skipped here entirely.
							if (!drillLoop.All(x => x.C is Arc))
							{
								continue;
							}

							// IsRoundHole returns false on any exception, so such a loop goes to
							// the general inner-loop branch.
							if (IsRoundHole(drillLoop))
							{
								// A diameter strictly above LargeRoundHolesDiameter picks the
								// large-hole command. Example: radius 0.05 gives diameter 0.1;
								// with a threshold of 0.1 it is not more, so RoundHolesCommandType
								// is used.
								var ovelappingHolesCommand = ((drillLoop[0].C as Arc).Radius * 2).IsMoreAndNotEqual(layerTrimCurves.LayerConfiguration.LargeRoundHolesDiameter) ? layerTrimCurves.LayerConfiguration.LargeRoundHolesCommandType : layerTrimCurves.LayerConfiguration.RoundHolesCommandType;

								// Unlike the opening loop, this passes the layer's own
								// Configuration for rounding and flip settings.
								var roundHoleOperations = TrimInnerLoopCurves(layerTrimCurves.Configuration, frame, layerTrimCurves, drillLoop, roundHolesTc, roundHolesTc.CommandCode, ovelappingHolesCommand);
								if (!roundHoleOperations.IsNullOrEmptyIList())
								{

									var prefabKey = roundHoleOperations.Where(x => x.OperationType != ComponentOperationType.PSF && x.OperationType != ComponentOperationType.PSG && x.OperationType != ComponentOperationType.PSGRef && x.OperationType != ComponentOperationType.PAFRef).Min(lx => lx.lx);
									if (oprationsInPrefabOrder.ContainsKey(prefabKey))
									{
										oprationsInPrefabOrder[prefabKey].AddRange(roundHoleOperations);
									}
									else
									{
										oprationsInPrefabOrder.Add(prefabKey, roundHoleOperations);
									}
								}
							}
							else
							{
								// Arc loops that are not a single round hole use the
								// overlapping-holes command type from the layer configuration.
								var innerLoopToolOperations = TrimInnerLoopCurves(layerTrimCurves.Configuration, frame, layerTrimCurves, drillLoop, roundHolesTc, roundHolesTc.CommandCode, layerTrimCurves.LayerConfiguration.OvelerlappingRoundHolesCommandType);
								if (!innerLoopToolOperations.IsNullOrEmptyIList())
								{
									var prefabKey = innerLoopToolOperations.Where(x => x.OperationType != ComponentOperationType.PSF && x.OperationType != ComponentOperationType.PSG && x.OperationType != ComponentOperationType.PSGRef && x.OperationType != ComponentOperationType.PAFRef).Min(lx => lx.lx);
									if (oprationsInPrefabOrder.ContainsKey(prefabKey))
									{
										oprationsInPrefabOrder[prefabKey].AddRange(innerLoopToolOperations);
									}
									else
									{
										oprationsInPrefabOrder.Add(prefabKey, innerLoopToolOperations);
									}
								}
							}
						}
					}

					// Cutouts are handled only when the cutout item is performed.
					if (layerTrimCurves.SideCutouts.IsNotEmpty() && cutoutsTc.Perform)
					{
						foreach (var sideCutout in layerTrimCurves.SideCutouts)
						{
							// Stays empty when the cutout is traced curve by curve, because that
							// path writes straight into the layer's operations and bypasses the lx
							// ordering.
							List<ComponentOperation> sideCutoutOperations = new List<ComponentOperation>();

							// With TreatRoundEdgeHolesAsInner, an all-arc cutout becomes one MP
							// operation per distinct arc center, each after its own start
							// reference that uses the round-hole command.
							if (layerTrimCurves.LayerConfiguration.TreatRoundEdgeHolesAsInner && sideCutout.All(x => x.C is Arc))
							{
								// Arcs are grouped by center with XYZEqualityComparer, so arcs
								// sharing a center yield one operation, taken from the first arc
								// in the group.
								foreach (var arcTrims in sideCutout.ToCurves().GroupBy(x => (x as Arc).Center, new XYZEqualityComparer()))
								{
									// A failure for one center is swallowed and the remaining
									// centers are still processed.
									try
									{
										{
											var currentArc = arcTrims.ToList()[0] as Arc;
											sideCutoutOperations.Add(_operationsAnalyzer.CreateStartOperationRef(roundHolesTc.CommandCode, WUPReferenceType.Right));
											var op = new ComponentOperation();
											op.OperationType = ComponentOperationType.MP;
											op.R = HelperUtils.ConvertToMillimetersWithRounding(currentArc.Radius, frameAnalyzerConfig.GetRoundingPrecision());
											// The center is expressed relative to the frame's
											// left, bottom and back planes, then converted to
											// millimetres with the configured rounding.
											var location = ModelParsingUtils.RecalculatePointByPlanes(currentArc.Center, frame.BP.Left, frame.BP.Bottom, frame.BP.Back);
											op.lx = HelperUtils.ConvertToMillimetersWithRounding(location.X, frameAnalyzerConfig.GetRoundingPrecision());
											op.ly = HelperUtils.ConvertToMillimetersWithRounding(location.Y, frameAnalyzerConfig.GetRoundingPrecision());
											op.lz = HelperUtils.ConvertToMillimetersWithRounding(location.Z, frameAnalyzerConfig.GetRoundingPrecision());

											// Outer layers cut toward negative tz. Example: Depth
											// 0.05 plus offset 0.01 gives tz = -0.06 ft converted
											// to mm for Outer, and +0.06 ft in mm otherwise; a
											// flipped export reverses the sign, as for inner holes.
											var layerCoordModifier = layerTrimCurves.LayerType == LayerType.Outer ? -1 : 1;
											if (frame.ExportFlipped)
											{
												layerCoordModifier *= -1;
											}

											// The control index comes from the round-hole item,
											// while the depth offset below comes from the cutout
											// item.
											op.ControlIndex = roundHolesTc.ControlCode;
											var wuPDepth = layerTrimCurves.Depth + cutoutsTc.CutLineDepthOffset;
											op.tz = HelperUtils.ConvertToMillimetersWithRounding(layerCoordModifier * wuPDepth, frameAnalyzerConfig.GetRoundingPrecision());

											sideCutoutOperations.Add(op);
										}
									}
									catch
									{
									}
								}
							}
							else
							{
								// For short straight cutouts the cutout item's command is
								// replaced, then put back after this cutout, so the next cutout
								// starts from the configured code.
								var trimmingCommandType = cutoutsTc.CommandCode;
								if (sideCutout.All(c => c.C is Autodesk.Revit.DB.Line && c.C.ApproximateLength < layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSize))
								{
									cutoutsTc.CommandCode = layerTrimCurves.LayerConfiguration.RectangularHoleTrimOverrideSizeCommand;
								}
								// With zero position offsets the cutout is cut as one loop;
								// otherwise each curve gets its own start reference and point
								// chain, added directly to the layer.
								if (cutoutsTc.CutLinePositionOffsetsAreZero())
								{
									sideCutoutOperations = TrimInnerLoopCurves(layerTrimCurves.Configuration, frame, layerTrimCurves, sideCutout, cutoutsTc, cutoutsTc.CommandCode, layerTrimCurves.LayerConfiguration.OvelerlappingRoundHolesCommandType);
								}
								else
								{
									CollectTrimmingOperationsForEachCurve(frame, cutoutsTc, layerTrimCurves, sideCutout.ToCurves());
								}
								cutoutsTc.CommandCode = trimmingCommandType;
							}

							if (!sideCutoutOperations.IsNullOrEmptyIList())
							{
								var prefabKey = sideCutoutOperations.Where(x => x.OperationType != ComponentOperationType.PSF && x.OperationType != ComponentOperationType.PSG && x.OperationType != ComponentOperationType.PSGRef && x.OperationType != ComponentOperationType.PAFRef).Min(lx => lx.lx);
								if (oprationsInPrefabOrder.ContainsKey(prefabKey))
								{
									oprationsInPrefabOrder[prefabKey].AddRange(sideCutoutOperations);
								}
								else
								{
									oprationsInPrefabOrder.Add(prefabKey, sideCutoutOperations);
								}
							}
						}
					}

					// Sorting by key and rebuilding the dictionary yields the batches in ascending
					// lx; they are appended before any outer side, edge or inside-edge trims of
					// this layer.
					if (oprationsInPrefabOrder != null && oprationsInPrefabOrder.Count > 0)
					{
						oprationsInPrefabOrder = oprationsInPrefabOrder.OrderBy(x => x.Key).ToDictionary(k => k.Key, v => v.Value);

						foreach (var kvp in oprationsInPrefabOrder)
						{
							layerTrimCurves.Layer.Operations.AddRange(kvp.Value);
						}
					}

					// Failures in the bottom or top trims are swallowed, so the left and right
					// trims still run; operations added before the failure stay on the layer.
					try
					{
						if (bottomCsTc.Perform && layerTrimCurves.BottomSideCurves.IsNotEmpty())
						{
							CollectSideTrimmingOperations(frame, bottomCsTc, layerTrimCurves, layerTrimCurves.BottomSideCurves.ToCurves());
						}
						if (topCsTc.Perform && layerTrimCurves.TopSideCurves.IsNotEmpty())
						{
							CollectSideTrimmingOperations(frame, topCsTc, layerTrimCurves, layerTrimCurves.TopSideCurves.ToCurves());
						}
					}
					catch
					{
					}

					try
					{
						if (leftCsTc.Perform && layerTrimCurves.LeftSidesCurves.IsNotEmpty())
						{
							// Drops side curves that lie on a side plane of a full-width sheet
							// before trimming.
							var c = FilterOutCurvesForNominalSheets(layerTrimCurves, layerTrimCurves.LeftSidesCurves.ToCurves());
							if (c.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, leftCsTc, layerTrimCurves, c);
							}
						}
						if (rightCsTc.Perform && layerTrimCurves.RightSidesCurves.IsNotEmpty())
						{
							var c = FilterOutCurvesForNominalSheets(layerTrimCurves, layerTrimCurves.RightSidesCurves.ToCurves());
							if (c.IsNotEmpty())
							{
								CollectSideTrimmingOperations(frame, rightCsTc, layerTrimCurves, c);
							}
						}
					}
					catch
					{
					}

					// Inside edges are trimmed one at a time with the left-side item's control
					// code, tilt and command, but with the dimension-line item's Perform flag and
					// depth offset.
					try
					{
						if (layerTrimCurves.InsideEdges.IsNotEmpty() && quotesTc.Perform)
						{
							var trimmingDepth = layerTrimCurves.Depth + quotesTc.CutLineDepthOffset;
							foreach (var edge in layerTrimCurves.InsideEdges.ToCurves())
							{
								var trims = TrimByCurves(layerTrimCurves.Configuration, frame.BP, layerTrimCurves, new List<Autodesk.Revit.DB.Curve>() { edge }, leftCsTc.ControlCode, trimmingDepth, leftCsTc.TiltAngle);
								if (!trims.IsNullOrEmptyIList())
								{
									layerTrimCurves.Layer.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(leftCsTc.CommandCode, WUPReferenceType.Right));
									layerTrimCurves.Layer.Operations.AddRange(trims);
								}
							}
						}
					}
					catch
					{
					}

				}
			}
			catch (Exception )
			{
				// Rethrows with the original stack trace; exceptions swallowed by the inner blocks
				// never reach here.
				throw;
			}

		}
		/// <summary>
		/// Splits the side curves into connected runs. For each run that yields operations, it
		/// appends a start reference with the item's command, followed by that run's points and
		/// arcs. Depth is the layer depth plus the item's cut line depth offset.
		/// </summary>
		private void CollectSideTrimmingOperations(IParsedHost frame, SheetingTrimmingConfigItem trimmingConfigItem, SheetLayerTrimmingCurves sheathingTrimLayer, List<Autodesk.Revit.DB.Curve> sideCurves)
		{
			var curveGroups = GroupCurvesByConnected(sideCurves);
			foreach (var curveGroup in curveGroups)
			{
				var trims = TrimByCurves(sheathingTrimLayer.Configuration, frame.BP, sheathingTrimLayer, curveGroup, trimmingConfigItem.IsOpening() ? ChangeToolSideIndexByLayerPosition(sheathingTrimLayer, trimmingConfigItem.ControlCode) : trimmingConfigItem.ControlCode, sheathingTrimLayer.Depth + trimmingConfigItem.CutLineDepthOffset, trimmingConfigItem.TiltAngle);
				if (!trims.IsNullOrEmptyIList())
				{
					sheathingTrimLayer.Layer.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(trimmingConfigItem.CommandCode, WUPReferenceType.Right));
					sheathingTrimLayer.Layer.Operations.AddRange(trims);
				}
			}
		}
		/// <summary>
		/// Like CollectSideTrimmingOperations, but every curve is its own run, so each curve gets a
		/// start reference and an open point chain of its own.
		/// </summary>
		private void CollectTrimmingOperationsForEachCurve(IParsedHost frame, SheetingTrimmingConfigItem trimmingConfigItem, SheetLayerTrimmingCurves sheathingTrimLayer, List<Autodesk.Revit.DB.Curve> sideCurves)
		{
			foreach (var curve in sideCurves)
			{
				var trims = TrimByCurves(sheathingTrimLayer.Configuration, frame.BP, sheathingTrimLayer, new List<Autodesk.Revit.DB.Curve>() { curve }, trimmingConfigItem.ControlCode, sheathingTrimLayer.Depth + trimmingConfigItem.CutLineDepthOffset, trimmingConfigItem.TiltAngle);
				if (!trims.IsNullOrEmptyIList())
				{
					sheathingTrimLayer.Layer.Operations.Add(_operationsAnalyzer.CreateStartOperationRef(trimmingConfigItem.CommandCode, WUPReferenceType.Right));
					sheathingTrimLayer.Layer.Operations.AddRange(trims);
				}
			}
		}
		/// <summary>
		/// Keeps a curve unless it lies on a side plane of some sheet whose L_by_Solids_PV is at
		/// least NominalSheathingWidth. With no such sheet every curve is kept; on any exception
		/// the unfiltered input list is returned.
		/// </summary>
		private List<Autodesk.Revit.DB.Curve> FilterOutCurvesForNominalSheets(SheetLayerTrimmingCurves sheathingTrimLayer, List<Autodesk.Revit.DB.Curve> curvesToTrim)
		{
			try
			{
				var filtered = new List<Autodesk.Revit.DB.Curve>();
				foreach (var curve in curvesToTrim)
				{
					var sheets = sheathingTrimLayer.GetAllSheets().FindAll(x => x.L_by_Solids_PV.IsMoreOrEqual(sheathingTrimLayer.LayerConfiguration.NominalSheathingWidth));
					if (sheets.IsNullOrEmptyIList())
                    {
						filtered.Add(curve);
                    }
                    else
                    {
						if (!sheets.Any(s=>s.BP.LiesOnAnySidePlane(curve)))
                        {
							filtered.Add(curve);
						}

					}
				}
				return filtered;
			}
			catch (Exception )
			{
			}
			return curvesToTrim;
		}
		/// <summary>
		/// Returns true only when the IsRoundHole curve extension judges the loop's curves a round
		/// hole; any exception gives false.
		/// </summary>
		public static bool IsRoundHole(List<TrimCurve> drillLoop)
		{
			try
			{
				return drillLoop.ToCurves().IsRoundHole();
			}
			catch (Exception )
			{

			}
			return false;
		}

		/// <summary>
		/// Walks the list in order: a curve joins the current run when GetConnectionPoint finds a
		/// point shared with the run's last curve, else it starts a new run. Example: A and B share
		/// an end, C does not touch B and D touches C, giving [[A, B], [C, D]]. Zero or one curve,
		/// or any exception, gives one group holding the input list itself.
		/// </summary>
		public List<List<Autodesk.Revit.DB.Curve>> GroupCurvesByConnected(List<Autodesk.Revit.DB.Curve> curves)
		{
			try
			{
				if (curves.Count > 1)
				{
					List<List<Autodesk.Revit.DB.Curve>> retVal = new List<List<Autodesk.Revit.DB.Curve>>();
					List<Autodesk.Revit.DB.Curve> tmpList = new List<Autodesk.Revit.DB.Curve>() { curves[0] };
					for (int i = 1; i < curves.Count; i++)
					{
						if (tmpList.Last().GetConnectionPoint(curves[i]) != null)
						{
							tmpList.Add(curves[i]);
						}
						else
						{
							retVal.Add(tmpList);
							tmpList = new List<Autodesk.Revit.DB.Curve>() { curves[i] };
						}
					}
					retVal.Add(tmpList);
					return retVal;
				}
			}
			catch (Exception )
			{
			}
			return new List<List<Autodesk.Revit.DB.Curve>>() {
				curves,
			};
		}

		/// <summary>
		/// Builds the operations for one inner loop. When every curve is an arc and the command is
		/// KeepFirstTool or KeepLastTool, each distinct arc center yields one operation.
		/// KeepFirstTool adds a start reference and a D operation, and KeepLastTool adds a UMR
		/// operation without one. Any other loop is traced by TrimByCurves and prefixed with one
		/// start reference using commandCode.
		/// </summary>
		private List<ComponentOperation> TrimInnerLoopCurves(FrameAnalyzerConfiguration frameAnalyzerConfig, IParsedHost frame, SheetLayerTrimmingCurves sheathingTrimLayer, List<TrimCurve> curves, SheetingTrimmingConfigItem trimmingConfigItem, TrimmingOperationType commandCode, RoundOvelappingHolesOperationType roundHolesCommand)
		{
			List<ComponentOperation> operations = new List<ComponentOperation>();
			if (curves.All(c => c.C is Arc))
			{
				if (roundHolesCommand == RoundOvelappingHolesOperationType.KeepFirstTool || roundHolesCommand == RoundOvelappingHolesOperationType.KeepLastTool)
				{
					foreach (var arcTrims in curves.GroupBy(x => (x.C as Arc).Center, new XYZEqualityComparer()))
					{
						try
						{
							{
								var trimList = arcTrims.ToList();
								var currentArc = trimList[0].C as Arc;
								if (roundHolesCommand == RoundOvelappingHolesOperationType.KeepFirstTool)
								{
									operations.Add(_operationsAnalyzer.CreateStartOperationRef(commandCode, WUPReferenceType.Right));
								}
								var radius = currentArc.Radius;
								var op = new ComponentOperation();
								// With curve coordinates in feet, a radius of 0.1 gives an R of
								// about 30.48 mm before rounding, and D is twice R.
								op.OperationType = roundHolesCommand == RoundOvelappingHolesOperationType.KeepFirstTool ? ComponentOperationType.D : ComponentOperationType.UMR;
								op.R = HelperUtils.ConvertToMillimetersWithRounding(radius, frameAnalyzerConfig.GetRoundingPrecision());
								op.D = op.R * 2;
								var location = ModelParsingUtils.RecalculatePointByPlanes(currentArc.Center, frame.BP.Left, frame.BP.Bottom, frame.BP.Back);
								op.lx = HelperUtils.ConvertToMillimetersWithRounding(location.X, frameAnalyzerConfig.GetRoundingPrecision());
								op.ly = HelperUtils.ConvertToMillimetersWithRounding(location.Y, frameAnalyzerConfig.GetRoundingPrecision());
								op.lz = HelperUtils.ConvertToMillimetersWithRounding(location.Z, frameAnalyzerConfig.GetRoundingPrecision());

								// Outer layers and a flipped export each reverse the sign of tz;
								// both together give a positive depth again.
								var layerCoordModifier = sheathingTrimLayer.LayerType == LayerType.Outer ? -1 : 1;
								if (frame.ExportFlipped)
								{
									layerCoordModifier *= -1;
								}

								op.ControlIndex = ChangeToolSideIndexByLayerPosition(sheathingTrimLayer, trimmingConfigItem.ControlCode);
								// Depth comes from the first trim curve of this center group, plus
								// the item's cut line depth offset.
								var wuPDepth = trimList[0].GetDepth() + trimmingConfigItem.CutLineDepthOffset;
								op.tz = HelperUtils.ConvertToMillimetersWithRounding(layerCoordModifier * wuPDepth, frameAnalyzerConfig.GetRoundingPrecision());

								operations.Add(op);
							}
						}
						catch
						{
						}
					}
					return operations;
				}
			}
			// For traced loops, depth is taken from the loop's first curve only.
			var fullTrimOffset = curves[0].GetDepth() + trimmingConfigItem.CutLineDepthOffset;
			var innerTrims = TrimByCurves(frameAnalyzerConfig, frame.BP, sheathingTrimLayer, curves.ToCurves(), ChangeToolSideIndexByLayerPosition(sheathingTrimLayer, trimmingConfigItem.ControlCode), fullTrimOffset, trimmingConfigItem.TiltAngle);
			if (!innerTrims.IsNullOrEmptyIList())
			{
				operations.Add(_operationsAnalyzer.CreateStartOperationRef(commandCode, WUPReferenceType.Right));
				operations.AddRange(innerTrims);
			}
			return operations;
		}
		/// <summary>
		/// Returns the given control code unchanged, so callers get the config item's control code
		/// whatever the layer position.
		/// </summary>
		private int ChangeToolSideIndexByLayerPosition(SheetLayerTrimmingCurves sheathingTrimLayer, int controlCode)

		{


			return controlCode;

		}
		/// <summary>
		/// Turns a chain of curves into point operations from CalculatePPOperationForPoint and into
		/// arc operations, in curve order. It skips any point already emitted within _tolerance and
		/// closes the chain with a point back at the first one when the curves form a closed loop.
		/// Exceptions are swallowed and the operations built so far are returned.
		/// </summary>
		private List<ComponentOperation> TrimByCurves(FrameAnalyzerConfiguration frameAnalyzerConfig, BoundingPlanes bp, SheetLayerTrimmingCurves sheathingTrimLayer, List<Autodesk.Revit.DB.Curve> curves, int controlCode, double depth, double tiltAngle)
		{
			List<ComponentOperation> toolOperations = new List<ComponentOperation>();
			List<XYZ> insertedPoints;
			try
			{
				// Two signed depths go to each operation, given here as depthMultiplier then
				// depthLayerMultiplier. Not flipped: non-outer -1 and +1, outer -1 and -1.
				// Flipped: non-outer +1 and -1, outer -1 and +1.
				int depthMultiplier = (frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportFlipped && sheathingTrimLayer.LayerType != LayerType.Outer) ? 1 : -1;

				int depthLayerMultiplier = (sheathingTrimLayer.LayerType == LayerType.Outer) ? -1 : 1;
				if (frameAnalyzerConfig.ExportConfig.FrameElementsConfig.ExportFlipped)
				{
					depthLayerMultiplier *= -1;
				}
				// Closure is judged on the input curves before any point is emitted.
				var isClosedLoop = CheckIfLoopIsClosed(curves.Select(c => c).ToList(), null, _tolerance);
				insertedPoints = new List<XYZ>();
				var tAngle = HelperUtils.ConvertToDecimalDegreesWithRounding(tiltAngle, frameAnalyzerConfig.GetRoundingPrecision());
				foreach (var c in curves)
				{
					// A start point equal within _tolerance to any earlier point, such as a line
					// starting where the previous one ended, is not repeated.
					if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, CurveUtils.GetEndPoint(c, 0), _tolerance)))
					{
						toolOperations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, CurveUtils.GetEndPoint(c, 0), sheathingTrimLayer.LayerPlane, depthMultiplier * depth, depthLayerMultiplier * depth, controlCode, tAngle, frameAnalyzerConfig.GetRoundingPrecision()));
						insertedPoints.Add(CurveUtils.GetEndPoint(c, 0));
					}
					// An arc is emitted as two half arcs split at its middle point, each with its
					// own point. If the split gives fewer than two pieces, the previously chosen
					// arc is reused for the missing half.
					if (c is Arc arcC)
					{
						var midPoint = c.MiddlePoint();
						var splittedArcByMidPoint = c.SplitCurve(midPoint);
						if (!splittedArcByMidPoint.IsNullOrEmptyIList() && splittedArcByMidPoint.Count > 0)
						{
							arcC = splittedArcByMidPoint[0] as Arc;
						}
						toolOperations.Add(_operationsAnalyzer.CreateArcOperation(_docH.Doc, bp, arcC, midPoint, depthMultiplier * depth, depthLayerMultiplier * depth, controlCode, tAngle, frameAnalyzerConfig.GetRoundingPrecision(), WUPArcType.Invalid));

						if (!splittedArcByMidPoint.IsNullOrEmptyIList() && splittedArcByMidPoint.Count > 1)
						{
							arcC = splittedArcByMidPoint[1] as Arc;
						}
						// The point for the second half is the first curve point that differs from
						// the most recently recorded point, and it is then recorded as emitted.
						var secondHalfArcMidPoint = c.GetCurvePoints(false, false).Find(x => !PointUtils.IsTwoPointsEqualByDoubleComparison(x, insertedPoints.Last(), _tolerance));
						toolOperations.Add(_operationsAnalyzer.CreateArcOperation(_docH.Doc, bp, arcC, secondHalfArcMidPoint, depthMultiplier * depth, depthLayerMultiplier * depth, controlCode, tAngle, frameAnalyzerConfig.GetRoundingPrecision(), WUPArcType.Invalid));
						insertedPoints.Add(secondHalfArcMidPoint);
					}
					else
					{
						if (!insertedPoints.Any(x => PointUtils.IsTwoPointsEqualByDoubleComparison(x, CurveUtils.GetEndPoint(c, 1), _tolerance)))
						{
							toolOperations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, CurveUtils.GetEndPoint(c, 1), sheathingTrimLayer.LayerPlane, depthMultiplier * depth, depthLayerMultiplier * depth, controlCode, tAngle, frameAnalyzerConfig.GetRoundingPrecision()));
							insertedPoints.Add(CurveUtils.GetEndPoint(c, 1));
						}
					}
				}

				// Example: lines A-B, B-C, C-D and D-A give points A, B, C and D, with A at the
				// end of D-A skipped as a repeat. This step then adds A once more to close the
				// path, giving five point operations in all.
				if (isClosedLoop)
				{
					toolOperations.Add(_operationsAnalyzer.CalculatePPOperationForPoint(_docH.Doc, bp, insertedPoints[0], sheathingTrimLayer.LayerPlane, depthMultiplier * depth, depthLayerMultiplier * depth, controlCode, tAngle, frameAnalyzerConfig.GetRoundingPrecision()));
				}
			}
			catch
			{
			}
			return toolOperations;
		}
	}
}
