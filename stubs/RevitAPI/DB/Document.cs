// Stands in for the Revit API: a model document holding its elements in memory.
namespace Autodesk.Revit.DB;

public class Document
{
    private readonly List<Element> _elements = new List<Element>();
    private long _nextId = 1;

    public Document(ApplicationServices.Application application = null)
    {
        Application = application ?? new ApplicationServices.Application();
        ProjectInformation = new ProjectInfo(this);
    }

    public ApplicationServices.Application Application { get; }

    public string Title { get; set; } = "";

    /// <summary>The model file's full path; empty for a document never saved.</summary>
    public string PathName { get; set; } = "";

    public ProjectInfo ProjectInformation { get; }

    /// <summary>Starts the unique ids of the document's elements; a model file always gives the same one.</summary>
    internal Guid EpisodeId { get; set; } = Guid.NewGuid();

    internal IEnumerable<Element> Elements => _elements;

    internal List<FailureMessage> PostedFailures { get; } = new List<FailureMessage>();

    public void PostFailure(FailureMessage message) => PostedFailures.Add(message);

    internal void Add(Element element)
    {
        element.Id = new ElementId(_nextId++);
        _elements.Add(element);
    }

    public Element GetElement(ElementId id) => _elements.FirstOrDefault(e => e.Id == id);
}
