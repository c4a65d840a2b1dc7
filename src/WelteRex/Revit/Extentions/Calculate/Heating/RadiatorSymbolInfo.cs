/*
 * Holds a Revit family type together with a power and a length value, and renders all three as one
 * semicolon-separated line.
 */
using Autodesk.Revit.DB;

namespace WelteRex.Revit.Extentions.Calculate.Heating;
public class RadiatorSymbolInfo
{
    public FamilySymbol symbol;

    public double Power;
    public double Length;

    public RadiatorSymbolInfo(FamilySymbol symbol, double Power, double Length)
    {
        this.symbol = symbol;
        this.Power = Power;
        this.Length = Length;
    }

    public override string ToString()
    {
        // Gives text such as symbolId=42;Power=500;Length=1.2, with the numbers in current-culture
        // format; a null symbol throws here.
        return $"symbolId={symbol.Id}" +
            $";Power={Power}" +
            $";Length={Length}";
    }
}
