// Stands in for the Revit API: a screen rectangle by its left, top, right and bottom edges.
namespace Autodesk.Revit.DB;

public class Rectangle
{
    public Rectangle(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public int Left { get; }
    public int Top { get; }
    public int Right { get; }
    public int Bottom { get; }
}
