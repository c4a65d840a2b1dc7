using Autodesk.Revit.DB;

namespace WelteRex.ElementExtentions.StorageClasses
{
  /// <summary>
  /// One pair of the register: an inserted element and the element it was inserted for.
  /// </summary>
  public class InsertedElementDataItem
  {
    public Element RelatedElement { get; set; }

    public Element InsertedElement { get; set; }
  }
}
