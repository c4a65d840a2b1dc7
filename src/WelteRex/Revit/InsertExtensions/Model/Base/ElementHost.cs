using Autodesk.Revit.DB;

namespace WelteRex.Revit.InsertExtensions.Model.Base
{
    /// <summary>
    /// The element that details are inserted on.
    /// </summary>
    public class ElementHost
    {
        public ElementHost(Element element)
        {
            Element = element;
        }

        public Element Element { get; }
    }
}
