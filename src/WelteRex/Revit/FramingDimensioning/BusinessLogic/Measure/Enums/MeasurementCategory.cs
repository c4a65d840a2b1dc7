namespace WelteRex.Revit.FramingDimensioning.BusinessLogic.Measure.Enums;

/// <summary>
/// The kind of framing a measurement is made on.
/// </summary>
public enum MeasurementCategory
{
    Straight,
    Sloped
}
