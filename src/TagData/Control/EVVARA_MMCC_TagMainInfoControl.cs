/*
 * Backs the tag-list editor screen for this driver: it adds driver-specific forms and list views,
 * sorts the list by its first column, and hides import and export. The data-type filter combo box
 * is rebuilt from the tag file's type names. The user's previous choice is restored without
 * re-firing the filter. Data types whose name is in EVVARA_MMCC_TagFile.PreDefinedStuctureNames
 * cannot be edited or deleted: button enabling, EditDataType and DeleteDataType each check the
 * name. Scope add, edit and delete are turned off, and deleting a tag that is in use first clears
 * the name held by the using-tag info.
 */
namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using BradeVel.BaseClasses.EditDriver;
	using BradeVel.BaseClasses.EditDriver.TagData;
	using BradeVel.BaseClasses.EditDriver.TagData.Control;
	using BradeVel.BaseClasses.EditDriver.TagData.Control.VirtualMode;
	using BradeVel.BaseClasses.EditDriver.TagData.Form;
	using BradeVel.Drivers.EVVARA_MMCC.TagData.Form;

	public class EVVARA_MMCC_TagMainInfoControl : TagMainInfoControl
	{
		private Container components;


		/// <summary>
		/// InitializeComponent only applies localized resources to controls declared in the base
		/// class; it must run before Initialize is called.
		/// </summary>
		public EVVARA_MMCC_TagMainInfoControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVVARA_MMCC_TagMainInfoControl));
			this._TagDataNamePanel.SuspendLayout();
			this._ButtonSetPanel.SuspendLayout();
			this._MainListGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _TagDataName
			// 
			resources.ApplyResources(this._TagDataName, "_TagDataName");
			// 
			// _FilterUsage
			// 
			resources.ApplyResources(this._FilterUsage, "_FilterUsage");
			// 
			// _FilterDataType
			// 
			resources.ApplyResources(this._FilterDataType, "_FilterDataType");
			// 
			// _FilterDataTypeTitle
			// 
			resources.ApplyResources(this._FilterDataTypeTitle, "_FilterDataTypeTitle");
			// 
			// _TagDataNameTitle
			// 
			resources.ApplyResources(this._TagDataNameTitle, "_TagDataNameTitle");
			// 
			// EVVARA_MMCC_TagMainInfoControl
			// 
			this.Name = "EVVARA_MMCC_TagMainInfoControl";
			this._TagDataNamePanel.ResumeLayout(false);
			this._TagDataNamePanel.PerformLayout();
			this._ButtonSetPanel.ResumeLayout(false);
			this._MainListGroup.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// After the base setup, the tag view sorts ascending on column 0 and the import and export
		/// buttons are hidden.
		/// </summary>
		public override void Initialize( IDriverProperty dp, DriverTagData DrvTagData, TagFile File, UsingTagInfomation usingTagInfo )
		{
			base.Initialize( dp, DrvTagData, File, usingTagInfo );

			_TagListView.TagViewComparer = new TreeListViewItemComparer[]{ new TreeListViewItemComparer( SortOrder.Ascending, 0 ) };

			_ImportButton.Visible = false;
			_ExportButton.Visible = false;
		}

		/// <summary>
		/// Rebuilds the filter list as the base list's first entry followed by the sorted user type
		/// names, then reselects the previous entry by exact, case-sensitive text.
		/// </summary>
		protected override void UpdateDataTypeFilter()
		{
			string beforeText = _FilterDataType.SelectedItem as string;

			UpdateUserDataTypeItem();
			_UserDataTypelist.Sort();
			string[] userDataInfo = (string[])_UserDataTypelist.ToArray(typeof(string));

			_FilterDataType.Items.Clear();
			_FilterDataType.Items.Add(_BaseDataTypelist[0]);
			_FilterDataType.Items.AddRange( userDataInfo );

			// Example: the previous choice was "Foo" and the new items are [base, "Bar", "Foo"],
			// so index 2 is selected. If no item matches, index 0 is selected while the handler is
			// still attached, so the filter runs for the new selection.
			int SelectIndex = 0;
			bool setFilterDataTypeSelectedIndexChangedFP = false;
			if (beforeText != null)
			{
				for (int i = 0; i < _FilterDataType.Items.Count; i ++)
				{
					if (0 == beforeText.CompareTo((string)_FilterDataType.Items[i]))
					{
						SelectIndex = i;
						setFilterDataTypeSelectedIndexChangedFP = true;
						break;
					}
				}

				try
				{
					// The handler is detached only when the old entry was found, so reselecting it
					// does not re-run the filter. The finally block reattaches it even if setting
					// the index throws.
					if (setFilterDataTypeSelectedIndexChangedFP)
					{
						_FilterDataType.SelectedIndexChanged -= new System.EventHandler(this.FilterDataTypeSelectedIndexChanged);
					}
					_FilterDataType.SelectedIndex = SelectIndex;
				}
				finally
				{
					if (setFilterDataTypeSelectedIndexChangedFP)
					{
						_FilterDataType.SelectedIndexChanged += new System.EventHandler(this.FilterDataTypeSelectedIndexChanged);
					}
				}
			}
			else
			{
				_FilterDataType.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Collects the distinct names of the tag file's data types in file order, skipping any
		/// type whose Type is 27. A repeated name is kept once.
		/// </summary>
		protected override void UpdateUserDataTypeItem()
		{
			_UserDataTypelist.Clear();
			foreach (TagDataType tdt in _TagFile.DataTypes)
			{
				if (tdt.Type != 27 && _UserDataTypelist.Contains(tdt.Name) == false)
				{
					_UserDataTypelist.Add(tdt.Name);
				}
			}
		}

		/// <summary>
		/// This method and the next two supply the driver's own list view and edit forms in place
		/// of the base ones.
		/// </summary>
		protected override TagListViewControl NewTagListViewControl()
		{
			return new EVVARA_MMCC_TagListViewControl();
		}

		protected override EditTagForm NewEditTagForm()
		{
			return new EVVARA_MMCC_EditTagForm();
		}

		protected override EditDataTypeForm NewEditDataTypeForm()
		{
			return new EVVARA_MMCC_EditDataTypeForm();
		}

		/// <summary>
		/// Returns a single filter, the one from GetTagViewFilter, so only that filter applies to
		/// the tag view.
		/// </summary>
		protected override ITreeListViewItemFilter[] GetTagViewFilters()
		{
			return new ITreeListViewItemFilter[]{ this.GetTagViewFilter() };
		}

		/// <summary>
		/// Dispatches on the visible page. Buttons are refreshed whatever the outcome, but the
		/// status becomes EDITED only on success. EditScope returns false here, so the scope page
		/// never marks a change.
		/// </summary>
		protected override void EditClick(object sender,EventArgs e)
		{
			TAGLISTVIEW_PAGE_INFO.KIND page = _TagListView.GetCurrentPage();
			bool ok = false;
			switch (page)
			{
			case TAGLISTVIEW_PAGE_INFO.KIND.TAG:
				ok = this.EditTag();
				break;
			case TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE:
				ok = this.EditDataType();
				break;
			case TAGLISTVIEW_PAGE_INFO.KIND.SCOPE:
				ok = this.EditScope();
				break;
			}
			this.UpdateButtonEnabled();
			if (ok)
			{
				_ChangeTagStatus = CHANGE_TAG_STATUS.EDITED;
			}
		}

		/// <summary>
		/// Can only disable buttons that the base method enabled. If any selected data type has a
		/// predefined structure name, Edit and Delete are both disabled for the whole selection.
		/// </summary>
		protected override void UpdateButtonEnabled()
		{
			base.UpdateButtonEnabled();

			TAGLISTVIEW_PAGE_INFO.KIND Page = _TagListView.GetCurrentPage();
			if (Page == TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE) 
			{
				SelectedTreeListViewItemCollection selectedDataInfo = _TagListView.SeletedDataTypeInfo();
				if( 0 < selectedDataInfo.Count )
				{
					foreach( TreeListViewItem item in selectedDataInfo )
					{
						foreach( string name in EVVARA_MMCC_TagFile.PreDefinedStuctureNames )
						{
							if( item.SubItems[0].ToString() == name )
							{
								_EditButton.Enabled = false;
								_DeleteButton.Enabled = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the first selected item is checked; a predefined name returns false before the base
		/// edit form opens.
		/// </summary>
		protected override bool EditDataType()
		{
			SelectedTreeListViewItemCollection selectedDataInfo = _TagListView.SeletedDataTypeInfo();
			if (selectedDataInfo.Count == 0)
			{
				return false;
			}
			TreeListViewItem item = selectedDataInfo[0];
			foreach( string name in EVVARA_MMCC_TagFile.PreDefinedStuctureNames )
			{
				if( item.SubItems[0].ToString()	== name )
				{
					return false;
				}
			}
			return base.EditDataType();
		}

		/// <summary>
		/// The predefined-name guard looks at the first selected item only. Items with a parent are
		/// skipped. Each removal that succeeds also removes its row; a failed removal shows a
		/// warning dialog while NeedConfirmDelete(result) allows it.
		/// </summary>
		protected override bool DeleteDataType()
		{
			bool retValue = false;
			SelectedTreeListViewItemCollection selectedDataInfo = _TagListView.SeletedDataTypeInfo();
			if (selectedDataInfo.Count == 0)
			{
				return retValue;
			}
			TreeListViewItem testItem = selectedDataInfo[0];
			foreach( string name in EVVARA_MMCC_TagFile.PreDefinedStuctureNames )
			{
				if( testItem.SubItems[0].ToString()	== name )
				{
					return false;
				}
			}

			if (selectedDataInfo.Count == 0)
			{
				return retValue;
			}

			DialogResult dr = MessageBox.Show(
				FindForm(), EVVARA_MMCC_TAG_Def.GetString("EVVARA_MMCC_MSG_DELETE_DATA_POINT"),
				ParentForm.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (DialogResult.Yes != dr)
			{
				return retValue;
			}

			TagDataConfirmForm.TagDataDialogResult result = TagDataConfirmForm.TagDataDialogResult.CANCEL;
			TreeListView typeTreeListView = _TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATA_TYPE);
			// List events stay suspended while rows are removed, are resumed only while a dialog
			// is open, and are always resumed in finally.
			typeTreeListView.SuspendEvent();
			try
			{
				foreach (TreeListViewItem item in selectedDataInfo)
				{
					if (item.Parent == null)
					{
						TagDataType tdt = _TagFile.GetDataType(item.SubItems[0]);
						uint ret = _TagFile.RemoveDataType(tdt);
						if (TagDef.NO_ERR == ret)
						{
							_TagListView.RemoveDataTypeInfo(tdt);
							retValue = true;
						}
						else if (NeedConfirmDelete(result))
						{
							// The error text for the return code is joined with the text for code
							// 37, then formatted with the type name as {0}.
							string errMsg = TagDef.GetErrorString(ret, string.Empty)
								+ "\r\n\t" + TagDef.GetErrorString(37, string.Empty);

							errMsg = string.Format(errMsg, tdt.Name);
							using (TagDataConfirmForm confirmDialog = new TagDataConfirmForm(ParentForm.Text, errMsg, SystemIcons.Warning))
							{
								// Only Yes-type answers are offered, because a type that failed to
								// be removed cannot be skipped in any other way.
								confirmDialog.No.Enabled = false;
								confirmDialog.NoAll.Enabled = false;
								typeTreeListView.ResumeEvent();
								confirmDialog.ShowDialog(FindForm());
								typeTreeListView.SuspendEvent();
								result = confirmDialog.DlgResult;
							}
						}
					}
				}
			}
			finally
			{
				typeTreeListView.ResumeEvent();
			}

			// Type names have changed, so the filter combo box is rebuilt only when at least one
			// type was removed.
			if (retValue)
			{
				this.UpdateDataTypeFilter();
			}

			return retValue;
		}

		/// <summary>
		/// Returns true if at least one tag was removed. A "No" at the first prompt returns false
		/// with nothing changed.
		/// </summary>
		protected override bool DeleteTag()
		{
			SelectedTreeListViewItemCollection items = _TagListView.SelectedTagInfo();
			if (items.Count == 0)
			{
				return false;
			}

			DialogResult dr = MessageBox.Show(
				FindForm(), EVVARA_MMCC_TAG_Def.GetString("MSG_DELETE_TAG_FILE"),
				ParentForm.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (DialogResult.Yes != dr)
			{
				return false;
			}

			TagDataConfirmForm.TagDataDialogResult result = TagDataConfirmForm.TagDataDialogResult.CANCEL;
			bool retValue = false;
			TreeListView tagTreeListView = _TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.TAG);
			tagTreeListView.SuspendEvent();
			try
			{
				foreach (TreeListViewItem childItem in items)
				{
					TreeListViewItem parent = childItem.Parent;
					string ScopeName = string.Empty;
					// When the file supports scopes, only items under a scope node are tags, so
					// top-level items are skipped. Otherwise each item is handled, and a top-level
					// item uses the empty scope name.
					if (!_TagFile.IsSuportScopeInfo || parent != null)
					{
						if( parent != null)
						{
							ScopeName = parent.SubItems[0].ToString();
						}
						ushort ScopeIndex = (ushort)_TagFile.GetScopeIndex(ScopeName);
						TagInfo tag = _TagFile.GetTagInfo(ScopeIndex, childItem.SubItems[0].ToString());

						if (tag != null)
						{
							// For an in-use tag the user is asked, subject to NeedConfirmDelete.
							// The dialog's result decides through CanDeleteTag whether to skip the
							// tag.
							if (tag.GetUsingFlag())
							{
								if (NeedConfirmDelete(result))
								{
									string errMsg = EVVARA_MMCC_TAG_Def.GetString("MSG_DELETE_USING_TAG_FILE");
									errMsg = string.Format(errMsg, tag.Name);
									using (TagDataConfirmForm confirmDialog = new TagDataConfirmForm(ParentForm.Text, errMsg, SystemIcons.Exclamation))
									{
										tagTreeListView.ResumeEvent();
										confirmDialog.ShowDialog(FindForm());
										tagTreeListView.SuspendEvent();
										result = confirmDialog.DlgResult;
									}
								}

								if (!CanDeleteTag(result))
								{
									continue;
								}
								// Clears the tag name recorded in the using-tag info before the
								// tag itself is deleted.
								_UsingTagInfo.SetTagName(_TagFile.Model,tag, null);
							}

							if (DeleteTagInfo(tag))
							{
								retValue = true;
							}
						}
					}
				}
			}
			finally
			{
				tagTreeListView.ResumeEvent();
			}
			return retValue;
		}

		protected override TagImportForm NewTagImportForm()
		{
			return new EVVARA_MMCC_TagImportForm();
		}

		/// <summary>
		/// Scope operations always report no change, so the scope page cannot add, edit or delete.
		/// </summary>
		protected override bool AddScope()
		{
			return false;
		}
		protected override bool EditScope()
		{
			return false;
		}
		protected override bool DeleteScope()
		{
			return false;
		}
	}
}
