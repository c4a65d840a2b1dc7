/*
 * Holds three lists that start empty: trim operations, blocked-area operations, and blocked areas
 * stored as groups of Revit curves.
 */
using System.Collections.Generic;
using WelteRex.CncWood.Service.CncDataFormat;
using Autodesk.Revit.DB;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.WupMachine;

internal class SideProcessingResult
{
    public List<ComponentOperation> TrimOperations { get; set; } = new();
    /// <summary>
    /// Each inner list holds the Revit curves of one blocked-area loop.
    /// </summary>
    public List<List<Curve>> BlockedAreasLoops { get; set; } = new();
    public List<ComponentOperation> BlockedAreaOperations { get; set; } = new();
}
