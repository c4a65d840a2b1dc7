using System;
using System.Collections.Generic;

namespace WelteRex.Revit.Extentions.Common.Controls
{
    public class ListViewItemSorterForDefaultIndexes: IComparer<ListViewFieldsOrderListClass>
    {
        /// <summary>
        /// Sorting with this restores the default field order, smallest defaultIndex first.
        /// </summary>
        public int Compare(ListViewFieldsOrderListClass index1, ListViewFieldsOrderListClass index2)
        {
            return index1.defaultIndex.CompareTo(index2.defaultIndex);
        }
    }
}
