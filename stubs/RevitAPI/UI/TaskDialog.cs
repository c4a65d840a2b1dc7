// Stands in for the Revit API: a task dialog, printed to the console.
namespace Autodesk.Revit.UI;

public enum TaskDialogResult
{
    Ok
}

public static class TaskDialog
{
    public static TaskDialogResult Show(string title, string mainInstruction)
    {
        Console.WriteLine($"[{title}] {mainInstruction}");
        return TaskDialogResult.Ok;
    }
}
