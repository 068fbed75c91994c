// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>
    /// A ListView in detail view that shows a tree: child rows are indented under their
    /// parent, "+" / "-" marks rows that can be expanded (double-click the row).
    /// </summary>
    public class TreeListView : ListView
    {
        private const string Indent = "    ";

        private readonly List<TreeListViewItem> _Roots = new List<TreeListViewItem>();
        private IComparer _Comparer;
        private int _SuspendCount;
        private bool _Rebuilding;
        private int _NodeCount;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            MultiSelect = true;
        }

        /// <summary>Stops raising selection events until ResumeEvent.</summary>
        public void SuspendEvent()
        {
            _SuspendCount++;
        }

        public void ResumeEvent()
        {
            if (_SuspendCount > 0)
            {
                _SuspendCount--;
            }
        }

        /// <summary>Redraws the rows from the tree (expanded rows show their children).</summary>
        public void UpdateView()
        {
            List<TreeListViewItem> selected = SelectedNodes();
            _Rebuilding = true;
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (TreeListViewItem root in Sorted(_Roots))
                {
                    AddRows(root, selected);
                }
            }
            finally
            {
                EndUpdate();
                _Rebuilding = false;
            }
        }

        #region tree (stand-in internals)

        internal List<TreeListViewItem> Roots
        {
            get { return _Roots; }
        }

        /// <summary>Number of rows in the tree, shown or not.</summary>
        internal int NodeCount
        {
            get { return _NodeCount; }
        }

        /// <summary>Sort order of the rows (null = as added).</summary>
        internal IComparer Comparer
        {
            set { _Comparer = value; }
        }

        internal TreeListViewItem AddNode(string[] items, TreeListViewItem parent)
        {
            TreeListViewItem node = new TreeListViewItem(items, parent);
            if (parent == null)
            {
                _Roots.Add(node);
            }
            else
            {
                parent.Children.Add(node);
            }
            _NodeCount++;
            return node;
        }

        internal void RemoveNode(TreeListViewItem node)
        {
            List<TreeListViewItem> list = node.Parent == null ? _Roots : node.Parent.Children;
            if (list.Remove(node))
            {
                _NodeCount -= CountOf(node);
            }
        }

        internal void ClearNodes()
        {
            _Roots.Clear();
            _NodeCount = 0;
            Items.Clear();
        }

        internal SelectedTreeListViewItemCollection SelectedItemsOfTree()
        {
            return new SelectedTreeListViewItemCollection(SelectedNodes());
        }

        /// <summary>Shows and selects one row (its parents must be expanded).</summary>
        internal void SelectNode(TreeListViewItem node)
        {
            UpdateView();
            foreach (ListViewItem row in Items)
            {
                row.Selected = row.Tag == node;
                if (row.Selected)
                {
                    row.Focused = true;
                    row.EnsureVisible();
                }
            }
        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (_SuspendCount == 0 && !_Rebuilding)
            {
                base.OnSelectedIndexChanged(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            List<TreeListViewItem> selected = SelectedNodes();
            if (selected.Count == 1 && selected[0].HasChildren)
            {
                TreeListViewItem node = selected[0];
                if (node.Expanded)
                {
                    node.Expanded = false;
                }
                else
                {
                    node.Expand();
                }
                UpdateView();
                return;
            }
            base.OnDoubleClick(e);
        }

        #region helpers

        private static string Prefix(int level)
        {
            string prefix = string.Empty;
            for (int i = 0; i < level; i++)
            {
                prefix += Indent;
            }
            return prefix;
        }

        private void AddRows(TreeListViewItem node, List<TreeListViewItem> selected)
        {
            string mark = node.HasChildren ? (node.Expanded ? "- " : "+ ") : "  ";
            string[] texts = new string[Math.Max(1, node.SubItems.Length)];
            for (int i = 0; i < node.SubItems.Length; i++)
            {
                texts[i] = node.SubItems[i];
            }
            texts[0] = Prefix(node.Level) + mark + (node.SubItems.Length > 0 ? node.SubItems[0] : string.Empty);
            ListViewItem row = new ListViewItem(texts);
            row.Tag = node;
            row.ForeColor = node.ForeColor;
            Items.Add(row);
            if (selected.Contains(node))
            {
                row.Selected = true;
            }
            if (node.Expanded)
            {
                foreach (TreeListViewItem child in Sorted(node.Children))
                {
                    AddRows(child, selected);
                }
            }
        }

        // A stable sort with the comparer (rows that compare equal keep their order).
        private List<TreeListViewItem> Sorted(List<TreeListViewItem> list)
        {
            List<TreeListViewItem> sorted = new List<TreeListViewItem>(list);
            if (_Comparer == null)
            {
                return sorted;
            }
            Dictionary<TreeListViewItem, int> order = new Dictionary<TreeListViewItem, int>();
            for (int i = 0; i < list.Count; i++)
            {
                order[list[i]] = i;
            }
            sorted.Sort(delegate(TreeListViewItem x, TreeListViewItem y)
            {
                int r = _Comparer.Compare(x, y);
                return r != 0 ? r : order[x].CompareTo(order[y]);
            });
            return sorted;
        }

        private List<TreeListViewItem> SelectedNodes()
        {
            List<TreeListViewItem> nodes = new List<TreeListViewItem>();
            foreach (ListViewItem row in SelectedItems)
            {
                TreeListViewItem node = row.Tag as TreeListViewItem;
                if (node != null)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        private static int CountOf(TreeListViewItem node)
        {
            int count = 1;
            foreach (TreeListViewItem child in node.Children)
            {
                count += CountOf(child);
            }
            return count;
        }

        #endregion
    }
}
