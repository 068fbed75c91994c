// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>Orders tree rows by the text of one column.</summary>
    public class TreeListViewItemComparer : IComparer
    {
        private readonly SortOrder _Order;
        private readonly int _Column;

        public TreeListViewItemComparer(SortOrder order, int column)
        {
            _Order = order;
            _Column = column;
        }

        public int Compare(object x, object y)
        {
            if (_Order == SortOrder.None)
            {
                return 0;
            }
            int result = string.Compare(Text(x), Text(y), StringComparison.OrdinalIgnoreCase);
            return _Order == SortOrder.Descending ? -result : result;
        }

        private string Text(object o)
        {
            TreeListViewItem item = o as TreeListViewItem;
            if (item == null || _Column < 0 || _Column >= item.SubItems.Length)
            {
                return string.Empty;
            }
            return item.SubItems[_Column] ?? string.Empty;
        }
    }
}
