// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>One row of a TreeListView; it may have child rows.</summary>
    public class TreeListViewItem
    {
        /// <summary>Creates the children of a row when it is first expanded.</summary>
        public delegate void DelegateExpandMember(TreeListViewItem item, int count);

        private readonly string[] _SubItems;
        private DelegateExpandMember _Expand;
        private int _ExpandCount;

        internal TreeListViewItem(string[] items, TreeListViewItem parent)
        {
            _SubItems = new string[items != null ? items.Length : 0];
            for (int i = 0; i < _SubItems.Length; i++)
            {
                _SubItems[i] = items[i] ?? string.Empty;
            }
            Parent = parent;
            Children = new List<TreeListViewItem>();
            ForeColor = SystemColors.WindowText;
        }

        /// <summary>Column texts; [0] is the name.</summary>
        public string[] SubItems
        {
            get { return _SubItems; }
        }

        /// <summary>The parent row; null at the top level.</summary>
        public TreeListViewItem Parent { get; private set; }

        /// <summary>Text colour of the row.</summary>
        public Color ForeColor { get; set; }

        /// <summary>Gives the row <paramref name="count"/> children, made by
        /// <paramref name="expand"/> when the row is first expanded.</summary>
        public void SetExpandMemberInfo(int count, DelegateExpandMember expand)
        {
            _ExpandCount = count;
            _Expand = count > 0 ? expand : null;
        }

        internal List<TreeListViewItem> Children { get; private set; }

        internal bool Expanded { get; set; }

        /// <summary>What the row shows (a TagInfo, a TagDataType, ...), or null.</summary>
        internal object Data { get; set; }

        /// <summary>Address text of the row (address picker).</summary>
        internal string Address { get; set; }

        internal bool HasChildren
        {
            get { return Children.Count > 0 || _Expand != null; }
        }

        internal int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        /// <summary>Creates pending children (once), then marks the row expanded.</summary>
        internal void Expand()
        {
            if (_Expand != null)
            {
                DelegateExpandMember expand = _Expand;
                _Expand = null;
                expand(this, _ExpandCount);
            }
            Expanded = true;
        }
    }

    /// <summary>The selected rows of a TreeListView.</summary>
    public class SelectedTreeListViewItemCollection : IEnumerable
    {
        private readonly List<TreeListViewItem> _Items;

        internal SelectedTreeListViewItemCollection(List<TreeListViewItem> items)
        {
            _Items = items;
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public TreeListViewItem this[int index]
        {
            get { return _Items[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _Items.GetEnumerator();
        }
    }
}
