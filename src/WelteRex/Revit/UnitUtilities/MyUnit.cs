using Autodesk.Revit.DB;

namespace WelteRex.Revit.UnitUtilities;

public static class MyUnit
{
    /// <summary>
    /// A length in Revit's internal feet as decimal inches, rounded to the digits given.
    /// </summary>
    public static double ConvertToDecimalInchesFromApiWithRoundingSpecified(this double feet, Document doc, int digits)
    {
        return Math.Round(feet * 12, digits);
    }
}
