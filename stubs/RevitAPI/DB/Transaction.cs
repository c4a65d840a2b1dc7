// Stands in for the Revit API: a transaction whose commit runs failure processing. The stand-in
// cannot resolve anything: warnings are dismissed, while errors stay after each attempted default
// resolution until the preprocessor rolls back or the attempts run out.
namespace Autodesk.Revit.DB;

public enum TransactionStatus
{
    Uninitialized,
    Started,
    RolledBack,
    Committed
}

public class Transaction : IDisposable
{
    private const int MaxResolutionAttempts = 5;

    private readonly Document _document;
    private readonly string _name;
    private FailureHandlingOptions _options = new FailureHandlingOptions();

    public Transaction(Document document, string name)
    {
        _document = document;
        _name = name;
    }

    private TransactionStatus Status { get; set; } = TransactionStatus.Uninitialized;

    public TransactionStatus Start()
    {
        _document.PostedFailures.Clear();
        return Status = TransactionStatus.Started;
    }

    public FailureHandlingOptions GetFailureHandlingOptions() => _options;

    public void SetFailureHandlingOptions(FailureHandlingOptions options) => _options = options;

    public TransactionStatus Commit()
    {
        var failures = _document.PostedFailures.Select(f => new FailureMessageAccessor(f)).ToList();
        _document.PostedFailures.Clear();

        for (var attempt = 0; failures.Count > 0; attempt++)
        {
            var result = _options.Preprocessor?.PreprocessFailures(new FailuresAccessor(_name, failures))
                         ?? FailureProcessingResult.Continue;
            if (result == FailureProcessingResult.ProceedWithRollBack || attempt == MaxResolutionAttempts)
            {
                return Status = TransactionStatus.RolledBack;
            }

            failures.RemoveAll(f => f.GetSeverity() == FailureSeverity.Warning);
            failures.ForEach(f => f.AttemptedResolutions.Add(FailureResolutionType.Default));
        }

        return Status = TransactionStatus.Committed;
    }

    public TransactionStatus RollBack()
    {
        _document.PostedFailures.Clear();
        return Status = TransactionStatus.RolledBack;
    }

    public void Dispose()
    {
        if (Status == TransactionStatus.Started)
        {
            RollBack();
        }
    }
}
