/*
 * Turns a marking text's yes/no flag and its vertical and horizontal position into one integer
 * code for the Btl output. The constructor fills a lookup table once. Its keys are the three enum
 * values written one after another as text. CalculateNumber builds the same kind of key from a
 * TextType and reads the code back, with a fixed fallback and a separate code for rotated text.
 */
using System.Collections.Generic;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;
using BTLxXml;

namespace WelteRex.CncWood.BuisnessLogic.CncDataFormat.Implementations.Btl;

public class MarkingTextPositionAndAlignmentProvider
{
    /// <summary>
    /// Holds the 18 combinations of two yes/no values, three vertical positions and three
    /// horizontal positions; every key is unique, since Add throws on a duplicate.
    /// </summary>
    private Dictionary<string, int> _positionBits;

    public MarkingTextPositionAndAlignmentProvider()
    {
        _positionBits = new Dictionary<string, int>();

        // Example: True, Top and Left give a key made of their three names with no separator,
        // which maps to 147.
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Left}", 147);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Center}", 163);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Right}", 195);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Left}", 149);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Center}", 165);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Right}", 197);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Left}", 153);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Center}", 169);
        _positionBits.Add($"{BtlMarkingTextYesNo.True}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Right}", 201);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Left}", 146);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Center}", 162);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Top}{BtlMarkingHorizontalPosition.Right}", 194);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Left}", 148);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Center}", 164);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Center}{BtlMarkingHorizontalPosition.Right}", 196);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Left}", 152);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Center}", 168);
        _positionBits.Add($"{BtlMarkingTextYesNo.False}{BtlMarkingVerticalPosition.Bottom}{BtlMarkingHorizontalPosition.Right}", 200);
    }

    public int CalculateNumber(BTLxXml.TextType txt)
    {
        // Returned when no key matches or when anything in the try block throws, such as a null
        // txt; it equals the True, Center, Right entry.
        int code = 197;
        try
        {
            // The rotation flag wins over all position values and skips the table lookup.
            if (txt.RotatedAsOverllaping)
            {
                return 1093;
            }
            // Matches a table key only if these properties render as the same enum names used in
            // the constructor; any other text leaves the fallback.
            string key = $"{txt.TextYesNo}{txt.VerticalPosition}{txt.HorizontalPosition}";
            if (_positionBits.ContainsKey(key))
            {
                code = _positionBits[key];
            }
        }
        catch
        {
        }
        return code;
    }
}
