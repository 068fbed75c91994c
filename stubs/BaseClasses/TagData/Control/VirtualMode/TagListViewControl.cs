// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Windows.Forms;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode
{
    /// <summary>
    /// Tabs listing a tag file: the tags (name, data type, and the driver's extra columns), the
    /// data types (name, kind; structure members below them) and the scopes.
    /// </summary>
    public class TagListViewControl : UserControl
    {
        protected TabControl _TagListViewTab;
        protected TabPage _TagPage;
        protected TabPage _DataTypePage;
        protected TabPage _ScopePage;
        protected TreeListView _TagView;
        protected ColumnHeader _DataTypeCHeaderInDT;
        protected ColumnHeader _DataTypeCHeaderInTag;

        private TreeListView _DataTypeView;
        private TreeListView _ScopeView;
        private ColumnHeader _NameCHeaderInTag;
        private ColumnHeader _NameCHeaderInDT;
        private ColumnHeader _NameCHeaderInScope;

        private IDriverAPIs _DrvAPIs;
        private ushort _Model;
        private TagFile _TagFile;
        private ITreeListViewItemFilter[] _Filters = new ITreeListViewItemFilter[0];

        public TagListViewControl()
        {
            _TagListViewTab = new TabControl();
            _TagPage = new TabPage();
            _DataTypePage = new TabPage();
            _ScopePage = new TabPage();
            _TagView = new TreeListView();
            _DataTypeView = new TreeListView();
            _ScopeView = new TreeListView();
            _NameCHeaderInTag = new ColumnHeader();
            _DataTypeCHeaderInTag = new ColumnHeader();
            _NameCHeaderInDT = new ColumnHeader();
            _DataTypeCHeaderInDT = new ColumnHeader();
            _NameCHeaderInScope = new ColumnHeader();

            _TagListViewTab.SuspendLayout();
            SuspendLayout();

            _NameCHeaderInTag.Text = "Name";
            _NameCHeaderInTag.Width = 180;
            _DataTypeCHeaderInTag.Text = "Data Type";
            _DataTypeCHeaderInTag.Width = 140;
            _TagView.Name = "_TagView";
            _TagView.Dock = DockStyle.Fill;
            _TagView.Columns.AddRange(new ColumnHeader[] { _NameCHeaderInTag, _DataTypeCHeaderInTag });

            _NameCHeaderInDT.Text = "Name";
            _NameCHeaderInDT.Width = 180;
            _DataTypeCHeaderInDT.Text = "Data Type";
            _DataTypeCHeaderInDT.Width = 140;
            _DataTypeView.Name = "_DataTypeView";
            _DataTypeView.Dock = DockStyle.Fill;
            _DataTypeView.Columns.AddRange(new ColumnHeader[] { _NameCHeaderInDT, _DataTypeCHeaderInDT });

            _NameCHeaderInScope.Text = "Scope";
            _NameCHeaderInScope.Width = 180;
            _ScopeView.Name = "_ScopeView";
            _ScopeView.Dock = DockStyle.Fill;
            _ScopeView.Columns.Add(_NameCHeaderInScope);

            _TagPage.Name = "_TagPage";
            _TagPage.Text = "Tags";
            _TagPage.Controls.Add(_TagView);
            _DataTypePage.Name = "_DataTypePage";
            _DataTypePage.Text = "Data Types";
            _DataTypePage.Controls.Add(_DataTypeView);
            _ScopePage.Name = "_ScopePage";
            _ScopePage.Text = "Scopes";
            _ScopePage.Controls.Add(_ScopeView);

            _TagListViewTab.Name = "_TagListViewTab";
            _TagListViewTab.Dock = DockStyle.Fill;
            _TagListViewTab.Controls.Add(_TagPage);
            _TagListViewTab.Controls.Add(_DataTypePage);
            _TagListViewTab.Controls.Add(_ScopePage);

            Name = "TagListViewControl";
            Size = new System.Drawing.Size(480, 300);
            Controls.Add(_TagListViewTab);

            _TagListViewTab.SelectedIndexChanged += delegate { RaiseSelectionChanged(); };
            foreach (TreeListView view in new TreeListView[] { _TagView, _DataTypeView, _ScopeView })
            {
                view.SelectedIndexChanged += delegate { RaiseSelectionChanged(); };
                view.DoubleClick += delegate { if (ItemActivated != null) ItemActivated(this, EventArgs.Empty); };
            }

            _TagListViewTab.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>Extra column texts of a tag (after name and data type).</summary>
        protected virtual string[] TagInfoToAdditionalViewItem(TagInfo tagInfo, object addressInfo)
        {
            return new string[0];
        }

        /// <summary>Binds the view to a node's API table and model.</summary>
        public virtual void Initialize(IDriverAPIs DrvAPIs, ushort model)
        {
            _DrvAPIs = DrvAPIs;
            _Model = model;
        }

        /// <summary>As the 2-argument form (the stand-in shows no check boxes).</summary>
        public virtual void Initialize(IDriverAPIs DrvAPIs, ushort model, bool[] isCheckedView, bool[] isSelectFamilyItems)
        {
            Initialize(DrvAPIs, model);
        }

        /// <summary>Sort order of the tag page.</summary>
        public TreeListViewItemComparer[] TagViewComparer
        {
            set
            {
                _TagView.Comparer = value != null && value.Length > 0 ? value[0] : null;
                _TagView.UpdateView();
            }
        }

        /// <summary>The page shown now.</summary>
        public TAGLISTVIEW_PAGE_INFO.KIND GetCurrentPage()
        {
            TabPage page = _TagListViewTab.SelectedTab;
            if (page == _DataTypePage)
            {
                return TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE;
            }
            if (page == _ScopePage)
            {
                return TAGLISTVIEW_PAGE_INFO.KIND.SCOPE;
            }
            return TAGLISTVIEW_PAGE_INFO.KIND.TAG;
        }

        /// <summary>Selected rows of the data-type page.</summary>
        public SelectedTreeListViewItemCollection SeletedDataTypeInfo()
        {
            return _DataTypeView.SelectedItemsOfTree();
        }

        /// <summary>Selected rows of the tag page.</summary>
        public SelectedTreeListViewItemCollection SelectedTagInfo()
        {
            return _TagView.SelectedItemsOfTree();
        }

        public TreeListView GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            switch (kind)
            {
                case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
                    return _DataTypeView;
                case TAGLISTVIEW_PAGE_INFO.KIND.SCOPE:
                    return _ScopeView;
                default:
                    return _TagView;
            }
        }

        /// <summary>Removes the row of a data type.</summary>
        public void RemoveDataTypeInfo(TagDataType dt)
        {
            foreach (TreeListViewItem node in _DataTypeView.Roots.ToArray())
            {
                if (node.Data == dt || (dt != null && node.SubItems[0] == dt.Name))
                {
                    _DataTypeView.RemoveNode(node);
                }
            }
            _DataTypeView.UpdateView();
            RaiseSelectionChanged();
        }

        protected void RemovePage(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            TabPage page = GetTabPage(kind);
            if (_TagListViewTab.TabPages.Contains(page))
            {
                _TagListViewTab.TabPages.Remove(page);
            }
        }

        protected TabPage GetTabPage(TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            switch (kind)
            {
                case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
                    return _DataTypePage;
                case TAGLISTVIEW_PAGE_INFO.KIND.SCOPE:
                    return _ScopePage;
                default:
                    return _TagPage;
            }
        }

        #region stand-in internals

        /// <summary>Raised when the page or a selection changes.</summary>
        internal event EventHandler SelectionChanged;

        /// <summary>Raised when a row is double-clicked.</summary>
        internal event EventHandler ItemActivated;

        /// <summary>Filters of the tag page.</summary>
        internal ITreeListViewItemFilter[] Filters
        {
            set { _Filters = value ?? new ITreeListViewItemFilter[0]; }
        }

        /// <summary>Lists a tag file (replacing what was listed).</summary>
        internal void SetTagFile(TagFile file)
        {
            _TagFile = file;
            if (file != null && !file.IsSuportScopeInfo)
            {
                RemovePage(TAGLISTVIEW_PAGE_INFO.KIND.SCOPE);
            }
            RefreshView();
        }

        /// <summary>Lists the tag file again (after a change or a filter change).</summary>
        internal void RefreshView()
        {
            FillTags();
            FillDataTypes();
            FillScopes();
            RaiseSelectionChanged();
        }

        /// <summary>The tag shown by a row of the tag page, or null.</summary>
        internal static TagInfo TagOf(TreeListViewItem item)
        {
            return item != null ? item.Data as TagInfo : null;
        }

        /// <summary>The data type of a data-type row (for a member row: its type), or null.</summary>
        internal static TagDataType DataTypeOf(TreeListViewItem item)
        {
            while (item != null && item.Parent != null)
            {
                item = item.Parent;
            }
            return item != null ? item.Data as TagDataType : null;
        }

        /// <summary>Removes the row of a tag.</summary>
        internal void RemoveTagRow(TagInfo tag)
        {
            foreach (TreeListViewItem node in _TagView.Roots.ToArray())
            {
                if (node.Data == tag)
                {
                    _TagView.RemoveNode(node);
                }
            }
            _TagView.UpdateView();
        }

        #endregion

        #region filling

        private void FillTags()
        {
            _TagView.ClearNodes();
            if (_TagFile != null && _TagFile.TagUdefType != null)
            {
                foreach (TagInfo tag in _TagFile.TagUdefType)
                {
                    if (!Shown(tag))
                    {
                        continue;
                    }
                    ArrayList texts = new ArrayList();
                    texts.Add(tag.Name);
                    texts.Add(tag.TypeName);
                    string[] extra = TagInfoToAdditionalViewItem(tag, AddressInfo(tag));
                    if (extra != null)
                    {
                        texts.AddRange(extra);
                    }
                    TreeListViewItem node = _TagView.AddNode((string[])texts.ToArray(typeof(string)), null);
                    node.Data = tag;
                }
            }
            _TagView.UpdateView();
        }

        // The device-address bytes of a tag whose name is a device address, else null.
        private object AddressInfo(TagInfo tag)
        {
            if (_DrvAPIs == null || _TagFile == null || string.IsNullOrEmpty(tag.Name))
            {
                return null;
            }
            byte[] info = new byte[_TagFile.GetAddressInfoSize()];
            return _DrvAPIs.StringToDeviceItem((ushort)(_Model & 0xFF), tag.Name, ref info, false) == 0 ? info : null;
        }

        private bool Shown(TagInfo tag)
        {
            foreach (ITreeListViewItemFilter filter in _Filters)
            {
                if (filter != null && !filter.IsVisible(tag))
                {
                    return false;
                }
            }
            return true;
        }

        private void FillDataTypes()
        {
            _DataTypeView.ClearNodes();
            if (_TagFile != null && _TagFile.DataTypes != null)
            {
                foreach (TagDataType dt in _TagFile.DataTypes)
                {
                    TreeListViewItem node = _DataTypeView.AddNode(new string[] { dt.Name, KindText(dt) }, null);
                    node.Data = dt;
                    StructureInfo si = dt.SubInfo as StructureInfo;
                    if (si != null && si.MemberList != null)
                    {
                        foreach (TagInfo member in si.MemberList)
                        {
                            TreeListViewItem child = _DataTypeView.AddNode(
                                new string[] { MemberName(member), member.TypeName }, node);
                            child.Data = member;
                        }
                    }
                }
            }
            _DataTypeView.UpdateView();
        }

        private void FillScopes()
        {
            _ScopeView.ClearNodes();
            if (_TagFile != null && _TagFile.IsSuportScopeInfo)
            {
                _ScopeView.AddNode(new string[] { "(Global)" }, null);
            }
            _ScopeView.UpdateView();
        }

        /// <summary>A member's shown name: its Name up to the first comma.</summary>
        internal static string MemberName(TagInfo member)
        {
            string name = member.Name ?? string.Empty;
            int comma = name.IndexOf(',');
            return comma >= 0 ? name.Substring(0, comma) : name;
        }

        private static string KindText(TagDataType dt)
        {
            switch (dt.Type)
            {
                case 27:
                    return TagDef.TYPENAME_STRING;
                case 31:
                    return TagDef.TYPENAME_POINTER;
                case 37:
                    return TagDef.TYPENAME_ARRAY;
                case 38:
                    return TagDef.TYPENAME_STRUCTURE;
            }
            if (dt.SubInfo is SubRangeInfo)
            {
                return TagDef.TYPENAME_SUBRANGE;
            }
            return dt.Type.ToString();
        }

        private void RaiseSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
