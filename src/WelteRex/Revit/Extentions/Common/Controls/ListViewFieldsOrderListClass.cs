using System.Windows.Forms;

namespace WelteRex.Revit.Extentions.Common.Controls
{
  /// <summary>
  /// One row of the reorderable list: currentIndex gives its place among editable fields, while
  /// defaultIndex lets the default order be restored.
  /// </summary>
  public class ListViewFieldsOrderListClass
    {
        public ListViewItem clone;
        public int currentIndex;  // the index of the property in the property editable list
        public int defaultIndex; // the index of the property in the complete property list
        public bool check; // checkbox value

        public ListViewFieldsOrderListClass(ListViewItem clone, int currentIndex, int defaultIndex, bool check)
        {
            this.clone = clone;
            this.currentIndex = currentIndex;
            this.defaultIndex = defaultIndex;
            this.check = check;
        }

    }
}
