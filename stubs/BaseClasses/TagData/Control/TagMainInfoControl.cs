// Stand-in for the host editor's SDK (plain replacement, written from the driver's calls only).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.BaseClasses.EditDriver.TagData.Control
{
    /// <summary>
    /// The profile editor's main part: the profile name, the list of tags / data types (with a
    /// data-type and a "used only" filter) and Add / Edit / Delete buttons for the page shown.
    /// </summary>
    public class TagMainInfoControl : UserControl
    {
        protected Panel _TagDataNamePanel;
        protected Panel _ButtonSetPanel;
        protected GroupBox _MainListGroup;
        protected Label _TagDataNameTitle;
        protected TextBox _TagDataName;
        protected Label _FilterDataTypeTitle;
        protected ComboBox _FilterDataType;
        protected CheckBox _FilterUsage;
        protected Button _AddButton;
        protected Button _EditButton;
        protected Button _DeleteButton;
        protected Button _ImportButton;
        protected Button _ExportButton;

        /// <summary>The tag / data type / scope lists (made by Initialize).</summary>
        protected TagListViewControl _TagListView;
        /// <summary>Fixed filter entries; [0] shows every tag.</summary>
        protected ArrayList _BaseDataTypelist;
        /// <summary>Names of the file's own data types for the filter.</summary>
        protected ArrayList _UserDataTypelist;
        protected TagFile _TagFile;
        protected UsingTagInfomation _UsingTagInfo;
        protected CHANGE_TAG_STATUS _ChangeTagStatus;

        private Panel _FilterPanel;
        private IDriverProperty _DrvProp;
        private DriverTagData _DrvTagData;
        private IDriverAPIs _DrvAPIs;
        private bool _ViewMode;
        private readonly TagViewFilter _TagViewFilter;

        public TagMainInfoControl()
        {
            _TagDataNamePanel = new Panel();
            _ButtonSetPanel = new Panel();
            _MainListGroup = new GroupBox();
            _FilterPanel = new Panel();
            _TagDataNameTitle = new Label();
            _TagDataName = new TextBox();
            _FilterDataTypeTitle = new Label();
            _FilterDataType = new ComboBox();
            _FilterUsage = new CheckBox();
            _AddButton = new Button();
            _EditButton = new Button();
            _DeleteButton = new Button();
            _ImportButton = new Button();
            _ExportButton = new Button();
            _BaseDataTypelist = new ArrayList();
            _BaseDataTypelist.Add("(All)");
            _UserDataTypelist = new ArrayList();
            _ChangeTagStatus = CHANGE_TAG_STATUS.NOT_CHANGED;
            _TagViewFilter = new TagViewFilter(this);

            _TagDataNamePanel.SuspendLayout();
            _ButtonSetPanel.SuspendLayout();
            _MainListGroup.SuspendLayout();
            SuspendLayout();

            // Name row
            _TagDataNameTitle.Name = "_TagDataNameTitle";
            _TagDataNameTitle.Text = "Name:";
            _TagDataNameTitle.Location = new Point(8, 9);
            _TagDataNameTitle.Size = new Size(100, 18);
            _TagDataName.Name = "_TagDataName";
            _TagDataName.Location = new Point(112, 6);
            _TagDataName.Size = new Size(280, 20);
            _TagDataName.MaxLength = 64;
            _TagDataNamePanel.Name = "_TagDataNamePanel";
            _TagDataNamePanel.Dock = DockStyle.Top;
            _TagDataNamePanel.Height = 34;
            _TagDataNamePanel.Controls.Add(_TagDataNameTitle);
            _TagDataNamePanel.Controls.Add(_TagDataName);

            // Filter row
            _FilterDataTypeTitle.Name = "_FilterDataTypeTitle";
            _FilterDataTypeTitle.Text = "Data type:";
            _FilterDataTypeTitle.Location = new Point(4, 7);
            _FilterDataTypeTitle.Size = new Size(100, 18);
            _FilterDataType.Name = "_FilterDataType";
            _FilterDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            _FilterDataType.Location = new Point(108, 4);
            _FilterDataType.Size = new Size(180, 21);
            _FilterDataType.SelectedIndexChanged += new EventHandler(FilterDataTypeSelectedIndexChanged);
            _FilterUsage.Name = "_FilterUsage";
            _FilterUsage.Text = "Used only";
            _FilterUsage.Location = new Point(300, 4);
            _FilterUsage.Size = new Size(140, 22);
            _FilterUsage.CheckedChanged += delegate { RefreshList(); };
            _FilterPanel.Dock = DockStyle.Top;
            _FilterPanel.Height = 30;
            _FilterPanel.Controls.Add(_FilterDataTypeTitle);
            _FilterPanel.Controls.Add(_FilterDataType);
            _FilterPanel.Controls.Add(_FilterUsage);

            _MainListGroup.Name = "_MainListGroup";
            _MainListGroup.Text = "List";
            _MainListGroup.Dock = DockStyle.Fill;
            _MainListGroup.Controls.Add(_FilterPanel);

            // Buttons
            SetButton(_AddButton, "_AddButton", "Add...", 8);
            SetButton(_EditButton, "_EditButton", "Edit...", 96);
            SetButton(_DeleteButton, "_DeleteButton", "Delete", 184);
            SetButton(_ImportButton, "_ImportButton", "Import...", 272);
            SetButton(_ExportButton, "_ExportButton", "Export...", 360);
            _ExportButton.Enabled = false;
            _AddButton.Click += new EventHandler(AddClick);
            _EditButton.Click += new EventHandler(EditClick);
            _DeleteButton.Click += new EventHandler(DeleteClick);
            _ImportButton.Click += delegate { ImportClick(); };
            _ButtonSetPanel.Name = "_ButtonSetPanel";
            _ButtonSetPanel.Dock = DockStyle.Bottom;
            _ButtonSetPanel.Height = 36;

            Name = "TagMainInfoControl";
            Size = new Size(600, 420);
            Controls.Add(_MainListGroup);
            Controls.Add(_TagDataNamePanel);
            Controls.Add(_ButtonSetPanel);

            _TagDataNamePanel.ResumeLayout(false);
            _ButtonSetPanel.ResumeLayout(false);
            _MainListGroup.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void SetButton(Button button, string name, string text, int x)
        {
            button.Name = name;
            button.Text = text;
            button.Location = new Point(x, 6);
            button.Size = new Size(82, 24);
            _ButtonSetPanel.Controls.Add(button);
        }

        /// <summary>Shows a profile: its name, tags and data types.</summary>
        public virtual void Initialize(IDriverProperty dp, DriverTagData DrvTagData, TagFile File, UsingTagInfomation usingTagInfo)
        {
            _DrvProp = dp;
            _DrvTagData = DrvTagData;
            _TagFile = File;
            _UsingTagInfo = usingTagInfo;
            _ChangeTagStatus = CHANGE_TAG_STATUS.NOT_CHANGED;
            _DrvAPIs = File != null ? File.DriverAPIs : null;
            if (_DrvAPIs == null && DrvTagData != null)
            {
                _DrvAPIs = DrvTagData.DriverAPIs;
            }

            if (File != null)
            {
                MarkUsingTags();
                _TagDataName.Text = File.Name;
            }

            if (_TagListView != null)
            {
                _MainListGroup.Controls.Remove(_TagListView);
                _TagListView.Dispose();
            }
            _TagListView = NewTagListViewControl();
            _TagListView.Dock = DockStyle.Fill;
            _MainListGroup.Controls.Add(_TagListView);
            _TagListView.BringToFront();
            _TagListView.Initialize(_DrvAPIs, File != null ? File.Model : (ushort)0);
            _TagListView.Filters = GetTagViewFilters();
            _TagListView.SelectionChanged += delegate { UpdateButtonEnabled(); };
            _TagListView.ItemActivated += delegate
            {
                if (_EditButton.Enabled)
                {
                    EditClick(_EditButton, EventArgs.Empty);
                }
            };
            _TagListView.SetTagFile(File);

            UpdateDataTypeFilter();
            UpdateButtonEnabled();
        }

        #region factories

        protected virtual TagListViewControl NewTagListViewControl()
        {
            return new TagListViewControl();
        }

        protected virtual EditTagForm NewEditTagForm()
        {
            return new EditTagForm();
        }

        protected virtual EditDataTypeForm NewEditDataTypeForm()
        {
            return new EditDataTypeForm();
        }

        protected virtual TagImportForm NewTagImportForm()
        {
            return new TagImportForm();
        }

        #endregion

        #region filter

        /// <summary>The driver overrides this.</summary>
        protected virtual void UpdateDataTypeFilter()
        {
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual void UpdateUserDataTypeItem()
        {
        }

        /// <summary>Applies the data-type filter.</summary>
        protected void FilterDataTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>Filters applied to the tag page.</summary>
        protected virtual ITreeListViewItemFilter[] GetTagViewFilters()
        {
            return new ITreeListViewItemFilter[] { GetTagViewFilter() };
        }

        /// <summary>The standard filter: the chosen data type and "used only".</summary>
        protected ITreeListViewItemFilter GetTagViewFilter()
        {
            return _TagViewFilter;
        }

        private class TagViewFilter : ITreeListViewItemFilter
        {
            private readonly TagMainInfoControl _Owner;

            public TagViewFilter(TagMainInfoControl owner)
            {
                _Owner = owner;
            }

            public bool IsVisible(TagInfo tag)
            {
                if (_Owner._FilterUsage.Checked && !tag.GetUsingFlag())
                {
                    return false;
                }
                if (_Owner._FilterDataType.SelectedIndex > 0)
                {
                    return string.Equals(tag.TypeName, _Owner._FilterDataType.SelectedItem as string,
                        StringComparison.OrdinalIgnoreCase);
                }
                return true;
            }
        }

        #endregion

        #region buttons

        /// <summary>Enables the buttons for the page shown and its selection.</summary>
        protected virtual void UpdateButtonEnabled()
        {
            if (_TagListView == null)
            {
                return;
            }
            bool editable = !_ViewMode && _TagFile != null;
            int count = SelectedCount(_TagListView.GetCurrentPage());
            TAGLISTVIEW_PAGE_INFO.KIND page = _TagListView.GetCurrentPage();
            _AddButton.Enabled = editable && (page != TAGLISTVIEW_PAGE_INFO.KIND.SCOPE || _TagFile.IsSuportScopeInfo);
            _EditButton.Enabled = editable && count == 1;
            _DeleteButton.Enabled = editable && count > 0;
            _ImportButton.Enabled = editable;
            _TagDataName.ReadOnly = _ViewMode;
        }

        // Selected rows of a page; on the data-type page only the types, not their members.
        private int SelectedCount(TAGLISTVIEW_PAGE_INFO.KIND page)
        {
            switch (page)
            {
                case TAGLISTVIEW_PAGE_INFO.KIND.TAG:
                    return _TagListView.SelectedTagInfo().Count;
                case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
                    int count = 0;
                    foreach (TreeListViewItem item in _TagListView.SeletedDataTypeInfo())
                    {
                        if (item.Parent == null)
                        {
                            count++;
                        }
                    }
                    return count;
                default:
                    return _TagListView.GetTreeListView(page).SelectedIndices.Count;
            }
        }

        private void AddClick(object sender, EventArgs e)
        {
            if (_TagListView == null)
            {
                return;
            }
            bool ok = false;
            switch (_TagListView.GetCurrentPage())
            {
                case TAGLISTVIEW_PAGE_INFO.KIND.TAG:
                    ok = AddTag();
                    break;
                case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
                    ok = AddDataType();
                    break;
                case TAGLISTVIEW_PAGE_INFO.KIND.SCOPE:
                    ok = AddScope();
                    break;
            }
            if (ok)
            {
                _ChangeTagStatus = CHANGE_TAG_STATUS.EDITED;
            }
            UpdateButtonEnabled();
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual void EditClick(object sender, EventArgs e)
        {
        }

        private void DeleteClick(object sender, EventArgs e)
        {
            if (_TagListView == null)
            {
                return;
            }
            bool ok = false;
            switch (_TagListView.GetCurrentPage())
            {
                case TAGLISTVIEW_PAGE_INFO.KIND.TAG:
                    ok = DeleteTag();
                    break;
                case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
                    ok = DeleteDataType();
                    break;
                case TAGLISTVIEW_PAGE_INFO.KIND.SCOPE:
                    ok = DeleteScope();
                    break;
            }
            if (ok)
            {
                _ChangeTagStatus = CHANGE_TAG_STATUS.EDITED;
                RefreshList();
                UpdateDataTypeFilter();
            }
            UpdateButtonEnabled();
        }

        /// <summary>
        /// Import (the button is hidden by the driver): opens the import form and adds the
        /// analysed data types and tags to the profile.
        /// </summary>
        public void ImportClick()
        {
            if (_TagFile == null || _ViewMode)
            {
                return;
            }
            uint plcCode = _DrvTagData != null ? _DrvTagData.MyPlcCode : 0;
            int count = _TagFile.TagUdefType.Count + _TagFile.DataTypes.Count;
            using (TagImportForm form = NewTagImportForm())
            {
                // On OK the form has added the analysed items to the tag file.
                form.Initialize(_DrvProp, _DrvAPIs, _TagFile, plcCode);
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return;
                }
            }
            if (count != _TagFile.TagUdefType.Count + _TagFile.DataTypes.Count)
            {
                _ChangeTagStatus = CHANGE_TAG_STATUS.EDITED;
            }
            RefreshList();
            UpdateDataTypeFilter();
            UpdateButtonEnabled();
        }

        #endregion

        #region add / edit

        private bool AddTag()
        {
            using (EditTagForm form = NewEditTagForm())
            {
                form.Initialize(_TagFile, null, _DrvAPIs, false);
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return false;
                }
            }
            RefreshList();
            return true;
        }

        private bool AddDataType()
        {
            using (EditDataTypeForm form = NewEditDataTypeForm())
            {
                form.Initialize(_TagFile, null, false);
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return false;
                }
            }
            RefreshList();
            UpdateDataTypeFilter();
            return true;
        }

        /// <summary>Opens the tag editor for the selected tag; true = changed.</summary>
        protected bool EditTag()
        {
            SelectedTreeListViewItemCollection items = _TagListView.SelectedTagInfo();
            TagInfo tag = items.Count > 0 ? TagListViewControl.TagOf(items[0]) : null;
            if (tag == null)
            {
                return false;
            }
            using (EditTagForm form = NewEditTagForm())
            {
                form.Initialize(_TagFile, tag, _DrvAPIs, true);
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return false;
                }
            }
            RefreshList();
            return true;
        }

        /// <summary>Opens the data-type editor for the selected type; true = changed.</summary>
        protected virtual bool EditDataType()
        {
            SelectedTreeListViewItemCollection items = _TagListView.SeletedDataTypeInfo();
            if (items.Count == 0 || items[0].Parent != null)
            {
                return false;
            }
            TagDataType dt = TagListViewControl.DataTypeOf(items[0]);
            if (dt == null)
            {
                return false;
            }
            using (EditDataTypeForm form = NewEditDataTypeForm())
            {
                form.Initialize(_TagFile, dt, true);
                if (form.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return false;
                }
            }
            RefreshList();
            UpdateDataTypeFilter();
            return true;
        }

        protected virtual bool AddScope()
        {
            return false;
        }

        protected virtual bool EditScope()
        {
            return false;
        }

        #endregion

        #region delete

        /// <summary>The driver overrides this.</summary>
        protected virtual bool DeleteDataType()
        {
            return false;
        }

        /// <summary>The driver overrides this.</summary>
        protected virtual bool DeleteTag()
        {
            return false;
        }

        protected virtual bool DeleteScope()
        {
            return false;
        }

        /// <summary>True while the user has not answered "... to all".</summary>
        protected bool NeedConfirmDelete(TagDataConfirmForm.TagDataDialogResult r)
        {
            return r != TagDataConfirmForm.TagDataDialogResult.YES_ALL
                && r != TagDataConfirmForm.TagDataDialogResult.NO_ALL;
        }

        /// <summary>True when the answer allows deleting.</summary>
        protected bool CanDeleteTag(TagDataConfirmForm.TagDataDialogResult r)
        {
            return r == TagDataConfirmForm.TagDataDialogResult.YES
                || r == TagDataConfirmForm.TagDataDialogResult.YES_ALL;
        }

        /// <summary>Removes a tag from the profile and from the list (and from the using-info).</summary>
        protected bool DeleteTagInfo(TagInfo tag)
        {
            if (tag == null || _TagFile == null)
            {
                return false;
            }
            if (tag.GetUsingFlag() && _UsingTagInfo != null)
            {
                _UsingTagInfo.SetTagName(_TagFile.Model, tag, null);
                tag.SetUsingFlag(false);
            }
            if (!_TagFile.RemoveTagInfo(tag))
            {
                return false;
            }
            _TagListView.RemoveTagRow(tag);
            return true;
        }

        #endregion

        #region stand-in internals (used by TagMainInfoForm)

        internal bool ViewMode
        {
            set
            {
                _ViewMode = value;
                UpdateButtonEnabled();
                _TagDataName.ReadOnly = value;
            }
        }

        internal CHANGE_TAG_STATUS ChangeTagStatus
        {
            get { return _ChangeTagStatus; }
        }

        internal UsingTagInfomation UsingTagInfo
        {
            get { return _UsingTagInfo; }
        }

        /// <summary>
        /// Checks the profile name (not empty, not used by another profile) and stores it in
        /// the file; false = refused (a message was shown).
        /// </summary>
        internal bool ApplyName()
        {
            if (_TagFile == null || _ViewMode)
            {
                return true;
            }
            string name = _TagDataName.Text.Trim();
            string caption = Caption;
            if (name.Length == 0)
            {
                MessageBox.Show(FindForm(), "Enter a name for the profile.", caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _TagDataName.Focus();
                return false;
            }
            if (_DrvTagData != null)
            {
                IDictionaryEnumerator en = _DrvTagData.TagFiles.GetEnumerator();
                while (en.MoveNext())
                {
                    TagFile other = (TagFile)en.Value;
                    if (other != null && other.Model != _TagFile.Model
                        && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show(FindForm(), "Another profile already has this name.", caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        _TagDataName.Focus();
                        return false;
                    }
                }
            }
            if (name != _TagFile.Name)
            {
                _TagFile.Name = name;
                _ChangeTagStatus = CHANGE_TAG_STATUS.EDITED;
            }
            return true;
        }

        #endregion

        private string Caption
        {
            get { return FindForm() != null ? FindForm().Text : string.Empty; }
        }

        // Which tags the project uses (only known with using-info); also for tags added since.
        private void MarkUsingTags()
        {
            foreach (TagInfo tag in _TagFile.TagUdefType)
            {
                tag.SetUsingFlag(_UsingTagInfo != null && _UsingTagInfo.IsUsingTagName(_TagFile.Model, tag.Name));
            }
        }

        // Lists the profile again (keeps the filters).
        private void RefreshList()
        {
            MarkUsingTags();
            if (_TagListView != null)
            {
                _TagListView.RefreshView();
            }
        }
    }
}
