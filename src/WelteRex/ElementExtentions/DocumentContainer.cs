using Autodesk.Revit.DB;

namespace WelteRex.ElementExtentions
{
  /// <summary>
  /// The document being worked on and the project document whose settings (such as units) apply.
  /// </summary>
  public class DocumentContainer
  {
    public DocumentContainer(Document doc)
    {
      Doc = doc;
      CurrentProjectDocument = doc;
    }

    public Document Doc { get; set; }

    public Document CurrentProjectDocument { get; set; }
  }
}
