/*
 * Groups three nested enumerations under a class whose only other member is an empty public
 * constructor.
 */
namespace WelteRex.Revit.Extentions.VB
{
internal class FormElementsBid
{
public FormElementsBid()
{
}

/// <summary>
/// Values count from zero in declaration order, so None is 0; inserting a member renumbers all
/// later ones.
/// </summary>
internal enum ExitCodes
{
    None,
    AdjustView,
    PickElement,
    Configuration,
    AnalyseAreas,
    ChooseCategory,
    Changed,
    AnalyseQuantities,
    ConfigureGrouping,
    InsertComponents,
    RoomNumbering,
    SpaceNumbering,
    SetAreaName,
    SetAreaNumber,
    BackToEnergy,
    CalculateThermalLossParameters,
    Loading,
    ReplaceWindowWithWindow,
    ReplaceCurtWallWithWindow,
    ReplaceDoorWithDoor,
    ModifyWindowAssembly,
    ModifyDoorAssembly,
    AddWindowToCurtainWall,

    ResizeAssemblyByWindow,
    ResizeWindowByAssembly,
    DataInit,
    ExplodeWall
}

/// <summary>
/// Private, so only this class can use it.
/// </summary>
private enum ModificationModes
{
    None,
    ChangeValues,
    ChangeMaterial,
    ChangeFamilyType,
    ChangeEnergyGroup
}

public enum WorkMode
{
    Normal,
    FromAnalyseEnergy,
    ModifyEnergy
}
}
}
