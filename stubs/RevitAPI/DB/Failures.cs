// Stands in for the Revit API: failures posted in a transaction and their preprocessing.
namespace Autodesk.Revit.DB;

public enum FailureSeverity
{
    Warning,
    Error
}

public enum FailureProcessingResult
{
    Continue,
    ProceedWithCommit,
    ProceedWithRollBack
}

public enum FailureResolutionType
{
    Default
}

public class FailureDefinitionId
{
    public FailureDefinitionId(Guid guid)
    {
        Guid = guid;
    }

    public Guid Guid { get; }

    public override bool Equals(object obj) => obj is FailureDefinitionId other && other.Guid == Guid;
    public override int GetHashCode() => Guid.GetHashCode();

    public static bool operator ==(FailureDefinitionId left, FailureDefinitionId right) => Equals(left, right);
    public static bool operator !=(FailureDefinitionId left, FailureDefinitionId right) => !Equals(left, right);
}

public class FailureDefinition
{
    private static readonly Dictionary<FailureDefinitionId, FailureDefinition> Registry =
        new Dictionary<FailureDefinitionId, FailureDefinition>();

    private FailureDefinition(FailureSeverity severity)
    {
        Severity = severity;
    }

    internal FailureSeverity Severity { get; }

    public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
    {
        var definition = new FailureDefinition(severity);
        Registry[id] = definition;
        return definition;
    }

    internal static FailureSeverity GetSeverity(FailureDefinitionId id) =>
        Registry.TryGetValue(id, out var definition) ? definition.Severity : FailureSeverity.Error;
}

public static class BuiltInFailures
{
    public static class FamilyFailures
    {
        public static FailureDefinitionId CannotMakeTypeCB { get; } =
            new FailureDefinitionId(new Guid("5b0e4f1c-0d0b-4a43-9c39-61e5a3c8b7a1"));
    }
}

public class FailureMessage
{
    public FailureMessage(FailureDefinitionId id)
    {
        Id = id;
    }

    internal FailureDefinitionId Id { get; }
}

public class FailureMessageAccessor
{
    internal FailureMessageAccessor(FailureMessage message)
    {
        Message = message;
    }

    internal FailureMessage Message { get; }
    internal List<FailureResolutionType> AttemptedResolutions { get; } = new List<FailureResolutionType>();

    public FailureDefinitionId GetFailureDefinitionId() => Message.Id;
    public FailureSeverity GetSeverity() => FailureDefinition.GetSeverity(Message.Id);
}

public class FailuresAccessor
{
    private readonly string _transactionName;
    private readonly List<FailureMessageAccessor> _messages;

    internal FailuresAccessor(string transactionName, List<FailureMessageAccessor> messages)
    {
        _transactionName = transactionName;
        _messages = messages;
    }

    public IList<FailureMessageAccessor> GetFailureMessages() => _messages.ToList();
    public string GetTransactionName() => _transactionName;
    public IList<FailureResolutionType> GetAttemptedResolutionTypes(FailureMessageAccessor failure) => failure.AttemptedResolutions.ToList();
}

public interface IFailuresPreprocessor
{
    FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
}

public class FailureHandlingOptions
{
    internal IFailuresPreprocessor Preprocessor { get; private set; }

    public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
    {
        Preprocessor = preprocessor;
        return this;
    }
}
