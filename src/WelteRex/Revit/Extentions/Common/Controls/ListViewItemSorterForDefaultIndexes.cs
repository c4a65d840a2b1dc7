/*
 * Orders field-order entries ascending by defaultIndex, so sorting a list with this comparer puts
 * the entries back in their default order.
 */
using System;
using System.Collections.Generic;

namespace WelteRex.Revit.Extentions.Common.Controls
{
    public class ListViewItemSorterForDefaultIndexes: IComparer<ListViewFieldsOrderListClass>
    {
        public int Compare(ListViewFieldsOrderListClass x, ListViewFieldsOrderListClass y)
        {
            return x.defaultIndex.CompareTo(y.defaultIndex);
        }
    }
}
