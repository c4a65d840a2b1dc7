// Stands in for the Revit API: how a command uses transactions.
namespace Autodesk.Revit.Attributes;

public enum TransactionMode
{
    Manual,
    ReadOnly
}

[AttributeUsage(AttributeTargets.Class)]
public class TransactionAttribute : Attribute
{
    public TransactionAttribute(TransactionMode mode)
    {
        Mode = mode;
    }

    public TransactionMode Mode { get; }
}
