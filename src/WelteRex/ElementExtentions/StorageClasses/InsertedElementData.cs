/*
 * Keeps a list pairing a Revit element with an element inserted for it, so pairs can be added and
 * later removed by the inserted element's UniqueId.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace WelteRex.ElementExtentions.StorageClasses
{
  public class InsertedElementData
  {
    public List<InsertedElementDataItem> Items;

    public InsertedElementData()
    {
      Items = new List<InsertedElementDataItem>();
    }

    public InsertedElementDataItem AddItem(Element RelatedElement, Element InsertedElement)
    {
      InsertedElementDataItem item = new InsertedElementDataItem();

      item.RelatedElement = RelatedElement;
      item.InsertedElement = InsertedElement;

      AddItem(item);
      return item;
    }

    public void AddItem(InsertedElementDataItem item)
    {
      // Items is a public field that callers can set to null, so it is recreated before adding.
      if (Items == null)
      {
        Items = new List<InsertedElementDataItem>();
      }

      Items.Add(item);
    }

    public void Delete(Element Inserted)
    {
      if (Items != null)
      {
        foreach (InsertedElementDataItem item in Items)
        {
          // Matches by UniqueId rather than by object reference, and only the first matching pair
          // is removed.
          if (item.InsertedElement.UniqueId == Inserted.UniqueId)
          {
            Items.Remove(item);
            // Returning right after Remove is needed because changing the list while enumerating
            // it would throw on the next iteration.
            return;
          }
        }
      }
    }
  }
}
